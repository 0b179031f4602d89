using System.Collections.Generic;

using Devart.SytaTor;
using Devart.SytaTor.Documenter;

namespace GenerationDocumenter
{
  /// <summary>
  /// Builds the report header model; it does not read dbObject.
  /// </summary>
  class GenerationModelBuilder : IModelBuilder
  {
    /// <summary>
    /// Dates in the header are shown as day, month and four-digit year, for example 05/03/2024.
    /// </summary>
    public IDocModel Build(IDbObjectModel dbObject, IDocModel owner, BuilderContext context)
    {
      var res = new GenerationModel()
      {
        Owner = owner,
        EnableBreadcrumbs = true,
        ImageId = 605,
        CreatedDateFormat = "dd/MM/yyyy",
        Copyright = DocumenterSR.AllRightsReserved
      };

      return res;
    }
    /// <summary>
    /// The header model has no dependencies to build.
    /// </summary>
    public void BuildDependencies(IDocModel documentModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
    }
  }
}
