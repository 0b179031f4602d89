/*
 * Builds documentation models for SQL Server synonyms. The one-argument Build makes an empty
 * template with the same member names and null values. The full Build fills these from a synonym
 * model: description, target reference, permissions, extended properties, and a SQL script fetched
 * through the text cache given to the constructor. BuildDependencies runs once documentation
 * models exist per object type, and replaces the stored target reference with the matching model
 * or, failing that, with the target's name.
 */
namespace SynonymDocumentation
{
  using System;
  using System.Collections.Generic;
  using Devart.SytaTor;
  using Devart.SytaTor.Documenter;
  using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
  using Devart.SytaTor.DbObjectModels.SqlServer;
  using Devart.SytaTor.SqlServer;
  using Formatting;

  internal class SynonymModelBuilder : IModelBuilder, IEmptyModelBuilder
  {
    private ITextCache textCache;
    public SynonymModelBuilder(ITextCache sqlScriptCache)
    {
      this.textCache = sqlScriptCache;
    }

    /// <summary>
    /// Empty template: every value is null, and the last five members are added with their visible
    /// flag set to true.
    /// </summary>
    public IDocModel Build(IDocModel parent)
    {
      DocModel docModel = new DocModel("Synonym")
      {
        Owner = parent
      };
      docModel.AddProperty(new IncludableProperty("References", null, PresentationType.Text, SqlDocumenterSR.PropertyNameReferences));
      docModel.AddMember(new IncludableProperty("Description", null, PresentationType.Text, SqlDocumenterSR.PropertyNameDescription));
      docModel.AddMember(new IncludableProperty("Permissions", null, PresentationType.TreeList, true, SqlDocumenterSR.PropertyNamePermissions));
      docModel.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.TreeList, true, SqlDocumenterSR.PropertyNameExtendedProperties));
      docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
      docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.DropdownList, true, SqlDocumenterSR.PropertyNameDependsOn));
      docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.DropdownList, true, SqlDocumenterSR.PropertyNameUsedBy));
      return docModel;
    }

    public IDocModel Build(IDbObjectModel objectModel, IDocModel parent, BuilderContext context)
    {
      SqlSynonymModel sqlSynonymModel = (SqlSynonymModel) objectModel;
      DocModel docModel = new DocModel("Synonym");
      docModel.ImageId = 1247;
      docModel.Name = sqlSynonymModel.ModelName.FullName;
      docModel.Owner = parent;
      // Description visibility depends on the parent's parent not being a system object, and that
      // same grandparent object is passed to AddPermissions.
      bool visible = !objectModel.Parent.Object.Parent.Object.IsSystem;
      docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(sqlSynonymModel), PresentationType.Text, visible, SqlDocumenterSR.PropertyNameDescription));
      // References holds the raw IDbObjectReference here, and BuildDependencies casts it back
      // before resolving it.
      docModel.AddProperty(new IncludableProperty("References", sqlSynonymModel.Target, PresentationType.Text, SqlDocumenterSR.PropertyNameReferences));
      ModelHelpers.AddPermissions(sqlSynonymModel, sqlSynonymModel.Parent.Object.Parent.Object, docModel);
      ModelHelpers.AddExtendedProperties(sqlSynonymModel, docModel);
      // The context must be non-null here, because its container and connection support are read.
      ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, this.textCache, objectModel, docModel);
      return docModel;
    }

    public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
      IProperty property = docModel.GetProperty("References");
      IDbObjectReference dbObjectReference = (IDbObjectReference) property.Value;
      foreach (IDocModel candidate in SynonymModelBuilder.GetCandidateDocModels(dbObjectReference, docCollections))
      {
        // A candidate matches by "Parent.Name" when the reference has a parent, or else by its
        // bare name. A reference T under dbo matches a model named "dbo.T" or "T". The first match
        // in collection order wins.
        if (dbObjectReference.Parent != null && string.Equals(candidate.Name, string.Format("{0}.{1}", dbObjectReference.Parent.Name, dbObjectReference.Name)) || string.Equals(candidate.Name, dbObjectReference.Name))
        {
          property.Value = candidate;
          return;
        }
      }
      // With no match, the reference becomes its plain name, so References ends up holding either
      // a doc model or a string.
      property.Value = dbObjectReference.Name;
    }

    private static IEnumerable<IDocModel> GetCandidateDocModels(IDbObjectReference reference, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
    {
      // An unresolved reference is looked up by its declared type, and an empty list is used when
      // that type has no collection. A resolved one indexes by the object's actual type, which
      // requires a collection for that type to be present.
      if (reference.Object == null)
      {
        IEnumerable<IDocModel> docModels = (IEnumerable<IDocModel>) null;
        return docCollections.TryGetValue(reference.Type, out docModels) ? docModels : (IEnumerable<IDocModel>) new List<IDocModel>();
      }
      return docCollections[reference.Object.Type];
    }
  }
}
