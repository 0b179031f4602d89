namespace Devart.SytaTor.Documenter
{
  /// <summary> 
  /// Represents an interface to build a tree of documentation.
  /// </summary>
  public interface IDatabaseTreeBuilder
  {
    /// <summary>
    /// Builds the specified node.
    /// </summary>
    /// <param name="node">The node.</param>
    /// <param name="database">The database.</param>
    void Build(Devart.SytaTor.Documenter.ViewModel.TreeNodeViewModel node, IDocModel database);
  }
}
