/*
 * Holds the connections and generation options for an export. The constructor copies the
 * connections into an array and uses a fresh GenerationOptions when none is given.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.Documenter.Model;

namespace ExportModel
{
  internal class ExportProperties
  {
    private IDataConnection[] dataConnections;
    private GenerationOptions generationOptions;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExportProperties(IEnumerable<IDataConnection> connections, GenerationOptions newOptions = null)
    {
      // ToArray takes a snapshot, so later changes to the passed sequence do not affect
      // Connections; a null sequence throws ArgumentNullException.
      Connections = connections.ToArray();
      SetOptions(newOptions ?? new GenerationOptions());
    }

    public IDataConnection[] Connections
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => dataConnections;

      [MethodImpl(MethodImplOptions.NoInlining)]
      private set => dataConnections = value;
    }

    /// <summary>
    /// Returns the stored instance itself, so callers that change it change these properties'
    /// options.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public GenerationOptions GetOptions() => generationOptions;

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetOptions(GenerationOptions value) => generationOptions = value;
  }
}
