
namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// Representation of controller to save database description.
  /// </summary>
  public interface IDescriptionSaveController
  {
    /// <summary>
    /// Saves the specified connection.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="model">The model.</param>
    /// <param name="description">The description.</param>
    void Save(IDataConnection connection, IDocModel model, string description);
  }
}
