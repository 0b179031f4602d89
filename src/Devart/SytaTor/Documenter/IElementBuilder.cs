using System.IO;

namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// Representation of documentation object builder.
  /// </summary>
  public interface IElementBuilder
  {
    /// <summary>
    /// Builds the specified writer.
    /// </summary>
    /// <param name="writer">The writer.</param>
    void Build(TextWriter writer);
  }
}
