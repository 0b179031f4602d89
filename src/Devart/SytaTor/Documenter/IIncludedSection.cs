using System.Collections.Generic;

namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// A set of included flags keyed by uid; enumeration yields each uid with its state.
  /// </summary>
  public interface IIncludedSection : IEnumerable<KeyValuePair<string, bool>>
  {
    void AddIncluded(string uid, bool includedState);

    void RemoveIncluded(string uid);

    /// <summary>
    /// The flag stored for the uid, or null when it has none.
    /// </summary>
    bool? GetIncluded(string uid);
  }
}
