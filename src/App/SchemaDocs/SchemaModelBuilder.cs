/*
 * Builds documentation models for SQL Server schemas. One Build overload returns a template whose
 * members carry null values. The other fills the same kind of model from a SqlSchemaModel:
 * description, owner name, permissions, extended properties and the SQL script. BuildDependencies
 * must run after Build, because it reads the owner name that Build stored under "DatabaseOwner"
 * and swaps it for the owner's own doc model.
 */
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
    /// Template model with all seven members and null values. The filled model from the other
    /// overload adds Description and DatabaseOwner itself and leaves the other members to the
    /// helper calls.
    /// </summary>
    public IDocModel Build(IDocModel owner)
    {
      DocModel docModel = new DocModel("Schema") { Owner = owner };
      docModel.AddProperty(new IncludableProperty("DatabaseOwner", null, PresentationType.Property, SqlDocumenterSR.PropertyNameOwner));
      docModel.AddMember(new IncludableProperty("Description", null, PresentationType.Text, SqlDocumenterSR.PropertyNameDescription));
      docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
      docModel.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
      docModel.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
      docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependsOn));
      docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameUsedBy));
      return docModel;
    }

    public IDocModel Build(
      IDbObjectModel model,
      IDocModel parentDoc,
      BuilderContext context)
    {
      SqlSchemaModel sqlSchemaModel = (SqlSchemaModel) model;
      DocModel docModel = new DocModel("Schema")
      {
        ImageId = 1258,
        Name = sqlSchemaModel.Name,
        Owner = parentDoc
      };
      // The description is included by default only when neither the schema nor its parent object
      // is marked as system, so schemas in a system database are excluded.
      bool includeDefault = !model.Parent.Object.IsSystem && !model.IsSystem;
      docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(model), PresentationType.Text, includeDefault, SqlDocumenterSR.PropertyNameDescription));
      // A missing owner is stored as an empty string rather than null, so the string cast in
      // BuildDependencies still succeeds.
      docModel.AddProperty(new IncludableProperty("DatabaseOwner", sqlSchemaModel.Owner == null ? string.Empty : sqlSchemaModel.Owner.Name, PresentationType.Property, SqlDocumenterSR.PropertyNameOwner));
      ModelHelpers.AddPermissions(sqlSchemaModel, sqlSchemaModel.Parent.Object, docModel);
      ModelHelpers.AddExtendedProperties(sqlSchemaModel, docModel);
      ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, sqlSchemaModel, docModel);
      return docModel;
    }

    public void BuildDependencies(
      IDocModel model,
      IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
      IProperty property = model.GetProperty("DatabaseOwner");
      string ownerName = (string) property.Value;
      // Lookup order is users, then database roles, then application roles, and the first exact,
      // case-sensitive match wins. The indexer throws if any of these three keys is absent from
      // docCollections.
      IDocModel ownerModel = docCollections[DbObjectType.User].Where<IDocModel>(m => m.Name.Equals(ownerName)).FirstOrDefault<IDocModel>() ?? docCollections[DbObjectType.DatabaseRole].Where<IDocModel>(m => m.Name.Equals(ownerName)).FirstOrDefault<IDocModel>() ?? docCollections[DbObjectType.ApplicationRole].Where<IDocModel>(m => m.Name.Equals(ownerName)).FirstOrDefault<IDocModel>();
      // An unmatched name stays a plain string, so afterwards Value may hold either a string or an
      // IDocModel.
      property.Value = ownerModel != null ? (object) ownerModel : (object) ownerName;
      ModelHelpers.ResolvePermissionDependencies(model, docCollections);
    }
  }
}
