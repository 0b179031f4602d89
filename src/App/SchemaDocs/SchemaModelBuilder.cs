using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;
using System;
using System.Collections.Generic;
using System.Linq;
namespace App.SchemaDocs
{
  internal class SchemaModelBuilder : IModelBuilder, IEmptyModelBuilder
  {
    private ITextCache textCache;
    public SchemaModelBuilder(ITextCache textCache) => this.textCache = textCache;
    /// <summary>
    /// Builds an empty template with the same property names as the filled model, but with null
    /// values.
    /// </summary>
    public IDocModel Build(IDocModel owner)
    {
      DocModel docModel = new DocModel("Schema") { Owner = owner };
      docModel.AddProperty((IProperty) new IncludableProperty("DatabaseOwner", (object) null, (PresentationType) 1, SqlDocumenterSR.PropertyNameOwner));
      docModel.AddMember((IProperty) new IncludableProperty("Description", (object) null, (PresentationType) 0, SqlDocumenterSR.PropertyNameDescription));
      docModel.AddMember((IProperty) new IncludableProperty("SqlScript", (object) null, (PresentationType) 8, true, DocumenterSR.PropertyNameSqlScript));
      docModel.AddMember((IProperty) new IncludableProperty("Permissions", (object) null, (PresentationType) 3, true, SqlDocumenterSR.PropertyNamePermissions));
      docModel.AddMember((IProperty) new IncludableProperty("ExtendedProperties", (object) null, (PresentationType) 3, true, SqlDocumenterSR.PropertyNameExtendedProperties));
      docModel.AddMember((IProperty) new IncludableProperty("DependsOn", (object) null, (PresentationType) 7, true, SqlDocumenterSR.PropertyNameDependsOn));
      docModel.AddMember((IProperty) new IncludableProperty("UsedBy", (object) null, (PresentationType) 7, true, SqlDocumenterSR.PropertyNameUsedBy));
      return (IDocModel) docModel;
    }

    public IDocModel Build(
      IDbObjectModel model,
      IDocModel parentDoc,
      BuilderContext context)
    {
      SqlSchemaModel sqlSchemaModel = (SqlSchemaModel) model;
      DocModel docModel1 = new DocModel("Schema")
      {
        ImageId = 1258,
        Name = sqlSchemaModel.Name,
        Owner = parentDoc
      };
      // Description and the other includable members start included only when neither the schema
      // nor its parent database is a system object.
      bool includeDefault = !model.Parent.Object.IsSystem && !model.IsSystem;
      docModel1.AddMember((IProperty) new IncludableProperty("Description", (object) ModelHelpers.GetDescription(model), (PresentationType) 0, includeDefault, SqlDocumenterSR.PropertyNameDescription));
      // A missing owner becomes an empty string rather than null, so the owner lookup always gets
      // a non-null name.
      docModel1.AddProperty((IProperty) new IncludableProperty("DatabaseOwner", (object) (sqlSchemaModel.Owner == null ? string.Empty : sqlSchemaModel.Owner.Name), (PresentationType) 1, SqlDocumenterSR.PropertyNameOwner));
      ModelHelpers.AddPermissions(sqlSchemaModel, sqlSchemaModel.Parent.Object, docModel1);
      ModelHelpers.AddExtendedProperties(sqlSchemaModel, docModel1);
      ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, (IDbObjectModel) sqlSchemaModel, docModel1);
      return (IDocModel) docModel1;
    }

    public void BuildDependencies(
      IDocModel model,
      IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
      IProperty property = model.GetProperty("DatabaseOwner");
      // This cast relies on Build having stored a string, which is empty when the schema has no
      // owner.
      string ownerName = (string) property.Value;
      // Lookup order is users, then database roles, then application roles, so a user name wins
      // over a role with the same name. Every one of these three keys must be in docCollections,
      // or the indexer throws. The name match is exact and case-sensitive.
      IDocModel ownerModel = docCollections[DbObjectType.User].Where<IDocModel>((Func<IDocModel, bool>) (m => m.Name.Equals(ownerName))).FirstOrDefault<IDocModel>() ?? docCollections[DbObjectType.DatabaseRole].Where<IDocModel>((Func<IDocModel, bool>) (m => m.Name.Equals(ownerName))).FirstOrDefault<IDocModel>() ?? docCollections[DbObjectType.ApplicationRole].Where<IDocModel>((Func<IDocModel, bool>) (m => m.Name.Equals(ownerName))).FirstOrDefault<IDocModel>();
      // When nothing matches, the value stays the plain owner name string. Later readers of
      // DatabaseOwner must therefore accept either an IDocModel or a string.
      property.Value = ownerModel != null ? (object) ownerModel : (object) ownerName;
      ModelHelpers.ResolvePermissionDependencies(model, docCollections);
    }
  }
}
