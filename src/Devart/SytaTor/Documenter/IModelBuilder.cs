using System;
using System.Collections.Generic;

using Devart.SytaTor.Repository;

namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// This is the basic object for building a model of database objects.
  /// </summary>
  public interface IModelBuilder
  {
    /// <summary>
    /// Builds the specified database object.
    /// </summary>
    /// <param name="dbObject">The database object.</param>
    /// <param name="owner">The owner.</param>
    /// <param name="builderContext">The builder context.</param>
    /// <returns>Object model.</returns>
    IDocModel Build(IDbObjectModel dbObject, IDocModel owner, BuilderContext builderContext);

    /// <summary>
    /// Builds the dependencies.
    /// </summary>
    /// <param name="docModel">The doc model.</param>
    /// <param name="docCollections">The doc collections.</param>
    void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections);
  }
}
