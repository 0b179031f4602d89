using Devart.SytaTor.Repository;

namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// Defines an interface to decrypt server projects.
  /// </summary>
  public interface ISourceDecryptor
  {
    /// <summary>
    /// Decrypts the specified connection.
    /// </summary>
    /// <param name="connection">The connection.</param>
    /// <param name="databaseModel">The database model.</param>
    void Decrypt(IDataConnectionSupport connection, IDbObjectModel databaseModel);
  }
}
