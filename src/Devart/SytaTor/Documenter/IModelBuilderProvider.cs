using System;

using Devart.SytaTor.Repository;

namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// This is the basic implementation of the provider creating models of database objects.
  /// </summary>
  public interface IModelBuilderProvider
  {
    /// <summary>
    /// Gets the builder.
    /// </summary>
    /// <param name="dbObjectType">Type of the database object.</param>
    /// <returns>IModelBuilder.</returns>
    IModelBuilder GetBuilder(DbObjectType dbObjectType);
  }
}
