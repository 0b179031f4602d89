
namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// Represents an interface to build a tree of documentation.
  /// </summary>
  public interface IDocumentTreeBuilder
  {
    /// <summary>
    /// Builds the tree for the specified model.
    /// </summary>
    /// <param name="model">The model.</param>
    /// <param name="initialDatabases">The initial databases.</param>
    Devart.SytaTor.Documenter.ViewModel.TreeViewModel Build(DocModel model, string[] initialDatabases);
  }
}
