namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// Output formats the documentation can be produced in.
  /// </summary>
  public enum FileFormat
  {
    Html,
    Pdf
  }
}
