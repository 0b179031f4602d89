namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// Output formats the documentation can be produced in.
  /// </summary>
  public enum FileFormat
  {
    Html,
    Pdf,
    /// <summary>
    /// Not chosen yet: the extension of the file name tells, ".pdf" for PDF, else HTML.
    /// </summary>
    AutodetectFromFileExtension
  }
}
