using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Formatting;


namespace SequenceDocumentation
{
    /// <summary>
    /// Builds documentation entries for sequences: an empty template with every property present, a
    /// filled entry per sequence, and a later pass that links the owner to its schema entry.
    /// </summary>
    internal class SequenceModelBuilder : IModelBuilder, IEmptyModelBuilder
        {
              private ITextCache m_cache;

              [MethodImpl(MethodImplOptions.NoInlining)]
              public SequenceModelBuilder(ITextCache _cache)
              {
         this.m_cache = _cache;
              }

              /// <summary>
              /// Template entry with every property set to null, so the layout shows all sections a
              /// sequence entry can have.
              /// </summary>
              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDocModel parent)
              {
         DocModel docModel = new DocModel ("Sequence");
         docModel.Owner = parent;
         IncludableProperty includableProperty1 = new IncludableProperty ("DatabaseOwner", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameOwner);
         docModel.AddProperty ((IProperty) includableProperty1);
         IncludableProperty includableProperty2 = new IncludableProperty ("DataType", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameDataType);
         docModel.AddProperty ((IProperty) includableProperty2);
         IncludableProperty includableProperty3 = new IncludableProperty ("StartWith", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameStartWith);
         docModel.AddProperty ((IProperty) includableProperty3);
         IncludableProperty includableProperty4 = new IncludableProperty ("IncrementBy", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameIncrementBy);
         docModel.AddProperty ((IProperty) includableProperty4);
         IncludableProperty includableProperty5 = new IncludableProperty ("MinValue", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameMinValue);
         docModel.AddProperty ((IProperty) includableProperty5);
         IncludableProperty includableProperty6 = new IncludableProperty ("MaxValue", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameMaxValue);
         docModel.AddProperty ((IProperty) includableProperty6);
         IncludableProperty includableProperty7 = new IncludableProperty ("Cycle", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameCycle);
         docModel.AddProperty ((IProperty) includableProperty7);
         IncludableProperty includableProperty8 = new IncludableProperty ("Cache", (object) null, PresentationType.Class, SqlDocumenterSR.PropertyNameCache);
         docModel.AddProperty ((IProperty) includableProperty8);
         // Description, permissions, extended properties, script and dependency lists go in as
         // members; owner and settings go in as properties, and BuildDependencies looks the owner
         // up with GetProperty.
         IncludableProperty includableProperty9 = new IncludableProperty ("Description", (object) null, PresentationType.Attribute, SqlDocumenterSR.PropertyNameDescription);
         docModel.AddMember ((IProperty) includableProperty9);
         IncludableProperty includableProperty10 = new IncludableProperty ("Permissions", (object) null, PresentationType.Collection, true, SqlDocumenterSR.PropertyNamePermissions);
         docModel.AddMember ((IProperty) includableProperty10);
         IncludableProperty includableProperty11 = new IncludableProperty ("ExtendedProperties", (object) null, PresentationType.Collection, true, SqlDocumenterSR.PropertyNameExtendedProperties);
         docModel.AddMember ((IProperty) includableProperty11);
         IncludableProperty includableProperty12 = new IncludableProperty ("SqlScript", (object) null, PresentationType.Text, true, DocumenterSR.PropertyNameSqlScript);
         docModel.AddMember ((IProperty) includableProperty12);
         IncludableProperty includableProperty13 = new IncludableProperty ("DependsOn", (object) null, PresentationType.File, true, SqlDocumenterSR.PropertyNameDependsOn);
         docModel.AddMember ((IProperty) includableProperty13);
         IncludableProperty includableProperty14 = new IncludableProperty ("UsedBy", (object) null, PresentationType.File, true, SqlDocumenterSR.PropertyNameUsedBy);
         docModel.AddMember ((IProperty) includableProperty14);
         return (IDocModel) docModel;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDbObjectModel node, IDocModel parent, BuilderContext context)
              {
         SqlSequenceModel sqlSequenceModel = (SqlSequenceModel) node;
         DocModel obj = new DocModel ("Sequence");
         obj.ImageId = 1245;
         // The full model name is used here, while contracts and event notifications take the bare
         // node name.
         obj.Name = ((DbObjectModel) sqlSequenceModel).ModelName.FullName;
         obj.Owner = parent;
         // The description is included only when the database two levels above the schema is not a
         // system database; this casts and dereferences both parents without a null check.
         bool flag = !((DbObjectModel) sqlSequenceModel).Parent.Object.Parent.Object.IsSystem;
         obj.AddMember ((IProperty) new IncludableProperty ("Description", (object) ModelHelpers.GetDescription (sqlSequenceModel), PresentationType.Attribute, flag, SqlDocumenterSR.PropertyNameDescription));
         // Holds the schema name for now; BuildDependencies swaps it for the schema's entry once
         // all entries exist.
         IncludableProperty includableProperty1 = new IncludableProperty ("DatabaseOwner", (object) ((DbObjectModel) sqlSequenceModel).Parent.Name, PresentationType.Class, SqlDocumenterSR.PropertyNameOwner);
         obj.AddProperty ((IProperty) includableProperty1);
         IncludableProperty includableProperty2 = new IncludableProperty ("DataType", (object) sqlSequenceModel.DataType.Name, PresentationType.Class, SqlDocumenterSR.PropertyNameDataType);
         obj.AddProperty ((IProperty) includableProperty2);
         IncludableProperty includableProperty3 = new IncludableProperty ("StartWith", (object) sqlSequenceModel.StartWith, PresentationType.Class, SqlDocumenterSR.PropertyNameStartWith);
         obj.AddProperty ((IProperty) includableProperty3);
         IncludableProperty includableProperty4 = new IncludableProperty ("IncrementBy", (object) sqlSequenceModel.IncrementBy, PresentationType.Class, SqlDocumenterSR.PropertyNameIncrementBy);
         obj.AddProperty ((IProperty) includableProperty4);
         IncludableProperty includableProperty5 = new IncludableProperty ("MinValue", (object) sqlSequenceModel.MinValue, PresentationType.Class, SqlDocumenterSR.PropertyNameMinValue);
         obj.AddProperty ((IProperty) includableProperty5);
         IncludableProperty includableProperty6 = new IncludableProperty ("MaxValue", (object) sqlSequenceModel.MaxValue, PresentationType.Class, SqlDocumenterSR.PropertyNameMaxValue);
         obj.AddProperty ((IProperty) includableProperty6);
         IncludableProperty includableProperty7 = new IncludableProperty ("Cycle", (object) sqlSequenceModel.IsCycle, PresentationType.Class, SqlDocumenterSR.PropertyNameCycle);
         obj.AddProperty ((IProperty) includableProperty7);
         IncludableProperty includableProperty8 = new IncludableProperty ("Cache", (object) sqlSequenceModel.Cache, PresentationType.Class, SqlDocumenterSR.PropertyNameCache);
         obj.AddProperty ((IProperty) includableProperty8);
         // Permissions are read against the same grandparent database used for the description
         // flag.
         ModelHelpers.AddPermissions (sqlSequenceModel, ((DbObjectModel) sqlSequenceModel).Parent.Object.Parent.Object, obj);
         ModelHelpers.AddExtendedProperties (sqlSequenceModel, obj);
         ModelBuilderUtils.AddSqlScriptProperty (context.Container, context.ConnectionSupport, this.m_cache, (IDbObjectModel) sqlSequenceModel, obj);
         return (IDocModel) obj;
              }

              /// <summary>
              /// Runs only after every entry is built, since it looks owners up in the finished
              /// collections.
              /// </summary>
              [MethodImpl(MethodImplOptions.NoInlining)]
              public void BuildDependencies(
            IDocModel model,
            IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
              {
         IProperty member = model.GetProperty ("DatabaseOwner");
         // Throws if the value has already been replaced by an entry, so this must run once per
         // entry.
         string name = (string) member.Value;
         // Throws KeyNotFoundException if there is no Schema key. With no matching name the owner
         // stays a plain string, and the first match wins.
         foreach (DocModel docCollection in docCollections[DbObjectType.Schema])
         {
            // Ordinal, case-sensitive comparison.
            if (string.Equals (docCollection.Name, name))
            {
               member.Value = (object) docCollection;
               break;
            }
         }
         ModelHelpers.ResolvePermissionDependencies (model, docCollections);
              }
        }
}
