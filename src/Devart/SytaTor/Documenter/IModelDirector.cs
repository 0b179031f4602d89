using System;

namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// Representation of model builder.
  /// </summary>
  public interface IModelDirector
  {
    /// <summary>
    /// Builds the specified servers.
    /// </summary>
    /// <param name="servers">The servers.</param>
    /// <returns></returns>
    DocModel Build(System.Collections.Generic.IEnumerable<IDbObjectModel> servers);

    /// <summary>
    /// Builds the specified database object.
    /// </summary>
    /// <param name="dbObject">The database object.</param>
    /// <param name="owner">The owner.</param>
    /// <param name="builderContext">The builder context.</param>
    /// <returns>Object model.</returns>
    IDocModel Build(IDbObjectModel dbObject, IDocModel owner, BuilderContext builderContext);
  }
}
