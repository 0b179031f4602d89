/*
 * Builds documentation models for sequence objects in two passes. Build(node, parent, context)
 * records the sequence's full name, owner and data type name. It also records the start,
 * increment, minimum, maximum, cycle flag and cache value, then adds permissions, extended
 * properties and the SQL script. BuildDependencies later swaps the owner name for the matching
 * schema doc model and resolves permission dependencies. Build(parent) returns a model with the
 * same kind name whose properties all hold null.
 */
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
    internal class SequenceModelBuilder : IModelBuilder, IEmptyModelBuilder
        {
              /// <summary>
              /// Text cache passed to ModelBuilderUtils.AddSqlScriptProperty when the SQL script
              /// property is built.
              /// </summary>
              private ITextCache m_cache;

              [MethodImpl(MethodImplOptions.NoInlining)]
              public SequenceModelBuilder(ITextCache _cache)
              {
         this.m_cache = _cache;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDocModel parent)
              {
         // Each property is added with a null value, so this model carries only property names,
         // presentation types and display names.
         DocModel docModel = new DocModel ("Sequence");
         docModel.Owner = parent;
         docModel.AddProperty (new IncludableProperty ("DatabaseOwner", null, PresentationType.Class, SqlDocumenterSR.PropertyNameOwner));
         docModel.AddProperty (new IncludableProperty ("DataType", null, PresentationType.Class, SqlDocumenterSR.PropertyNameDataType));
         docModel.AddProperty (new IncludableProperty ("StartWith", null, PresentationType.Class, SqlDocumenterSR.PropertyNameStartWith));
         docModel.AddProperty (new IncludableProperty ("IncrementBy", null, PresentationType.Class, SqlDocumenterSR.PropertyNameIncrementBy));
         docModel.AddProperty (new IncludableProperty ("MinValue", null, PresentationType.Class, SqlDocumenterSR.PropertyNameMinValue));
         docModel.AddProperty (new IncludableProperty ("MaxValue", null, PresentationType.Class, SqlDocumenterSR.PropertyNameMaxValue));
         docModel.AddProperty (new IncludableProperty ("Cycle", null, PresentationType.Class, SqlDocumenterSR.PropertyNameCycle));
         docModel.AddProperty (new IncludableProperty ("Cache", null, PresentationType.Class, SqlDocumenterSR.PropertyNameCache));
         docModel.AddMember (new IncludableProperty ("Description", null, PresentationType.Attribute, SqlDocumenterSR.PropertyNameDescription));
         docModel.AddMember (new IncludableProperty ("Permissions", null, PresentationType.Collection, true, SqlDocumenterSR.PropertyNamePermissions));
         docModel.AddMember (new IncludableProperty ("ExtendedProperties", null, PresentationType.Collection, true, SqlDocumenterSR.PropertyNameExtendedProperties));
         docModel.AddMember (new IncludableProperty ("SqlScript", null, PresentationType.Text, true, DocumenterSR.PropertyNameSqlScript));
         docModel.AddMember (new IncludableProperty ("DependsOn", null, PresentationType.File, true, SqlDocumenterSR.PropertyNameDependsOn));
         docModel.AddMember (new IncludableProperty ("UsedBy", null, PresentationType.File, true, SqlDocumenterSR.PropertyNameUsedBy));
         return (IDocModel) docModel;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public IDocModel Build(IDbObjectModel node, IDocModel parent, BuilderContext context)
              {
         // The cast throws InvalidCastException unless node is a SqlSequenceModel.
         SqlSequenceModel sqlSequenceModel = (SqlSequenceModel) node;
         DocModel docModel = new DocModel ("Sequence");
         docModel.ImageId = 1245;
         // The doc model is named by ModelName.FullName rather than by node.Name.
         docModel.Name = ((DbObjectModel) sqlSequenceModel).ModelName.FullName;
         docModel.Owner = parent;
         // Visibility is decided two levels up: the description is included only when the parent's
         // parent object is not a system object. AddPermissions below is given the same object.
         bool isDescriptionVisible = !((DbObjectModel) sqlSequenceModel).Parent.Object.Parent.Object.IsSystem;
         docModel.AddMember (new IncludableProperty ("Description", ModelHelpers.GetDescription (sqlSequenceModel), PresentationType.Attribute, isDescriptionVisible, SqlDocumenterSR.PropertyNameDescription));
         // The parent's name is stored as the owner string, and BuildDependencies later matches it
         // against Schema doc models.
         docModel.AddProperty (new IncludableProperty ("DatabaseOwner", ((DbObjectModel) sqlSequenceModel).Parent.Name, PresentationType.Class, SqlDocumenterSR.PropertyNameOwner));
         // Only the data type's name is kept in the model, not the data type object.
         docModel.AddProperty (new IncludableProperty ("DataType", sqlSequenceModel.DataType.Name, PresentationType.Class, SqlDocumenterSR.PropertyNameDataType));
         docModel.AddProperty (new IncludableProperty ("StartWith", sqlSequenceModel.StartWith, PresentationType.Class, SqlDocumenterSR.PropertyNameStartWith));
         docModel.AddProperty (new IncludableProperty ("IncrementBy", sqlSequenceModel.IncrementBy, PresentationType.Class, SqlDocumenterSR.PropertyNameIncrementBy));
         docModel.AddProperty (new IncludableProperty ("MinValue", sqlSequenceModel.MinValue, PresentationType.Class, SqlDocumenterSR.PropertyNameMinValue));
         docModel.AddProperty (new IncludableProperty ("MaxValue", sqlSequenceModel.MaxValue, PresentationType.Class, SqlDocumenterSR.PropertyNameMaxValue));
         docModel.AddProperty (new IncludableProperty ("Cycle", sqlSequenceModel.IsCycle, PresentationType.Class, SqlDocumenterSR.PropertyNameCycle));
         docModel.AddProperty (new IncludableProperty ("Cache", sqlSequenceModel.Cache, PresentationType.Class, SqlDocumenterSR.PropertyNameCache));
         // Permissions are gathered against the grandparent object, the same one checked for the
         // description.
         ModelHelpers.AddPermissions (sqlSequenceModel, ((DbObjectModel) sqlSequenceModel).Parent.Object.Parent.Object, docModel);
         ModelHelpers.AddExtendedProperties (sqlSequenceModel, docModel);
         ModelBuilderUtils.AddSqlScriptProperty (context.Container, context.ConnectionSupport, this.m_cache, sqlSequenceModel, docModel);
         return docModel;
              }

              [MethodImpl(MethodImplOptions.NoInlining)]
              public void BuildDependencies(
            IDocModel model,
            IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
              {
         // Expects the owner value to still be the string set by Build(node, ...). docCollections
         // must have a Schema entry, or the indexer throws KeyNotFoundException.
         IProperty member = model.GetProperty ("DatabaseOwner");
         string name = (string) member.Value;
         // The first schema whose name equals the owner (ordinal, case-sensitive) replaces the
         // string. With no match the owner stays a name string.
         foreach (DocModel docCollection in docCollections[DbObjectType.Schema])
         {
            if (string.Equals (docCollection.Name, name))
            {
               member.Value = docCollection;
               break;
            }
         }
         // Permission dependencies are resolved after the owner, through the same ModelHelpers
         // routine the contract builder uses.
         ModelHelpers.ResolvePermissionDependencies (model, docCollections);
              }
        }
}
