
namespace Devart.SytaTor.Documenter
{
  /// <summary> 
  /// An interface for controller for connecting to the server.
  /// </summary>
  public interface IConnectionController
  {
    /// <summary>
    /// Creates a new connection to the current server.
    /// </summary>
    /// <returns>A new instance if <see cref="IDataConnection"/> interface.</returns>
    IDataConnection NewConnection();

    /// <summary>
    /// Determines whether the specified connection is supported by this plug-in.
    /// </summary>
    /// <returns>true if the specified connection is supported; otherwise, false.</returns>
    bool IsSupported(IDataConnection connection);
  }
}
