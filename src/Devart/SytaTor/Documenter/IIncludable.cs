namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// Represents an interface for the model that is added to the documentation.
  /// </summary>
  public interface IIncludable
  {
    /// <summary>
    /// Indicates whether the model is added to the documentation 
    /// </summary>
    bool Included { get; set; }
  }
}
