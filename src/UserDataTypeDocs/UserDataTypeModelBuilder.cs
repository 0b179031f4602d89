/*
 * Builds documentation models for user-defined alias data types in two passes. Build fills a
 * "UserDataType" document from a SqlAliasDataTypeModel, keeping the default and rule as raw object
 * references and adding description, permissions, extended properties and SQL script.
 * BuildDependencies later swaps those references for the matching Default and Rule documents, or
 * an empty string when none match. The template overload gives the same names with null values and
 * every member visible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Formatting;

namespace UserDataTypeDocs
{
    internal class UserDataTypeModelBuilder : IModelBuilder, IEmptyModelBuilder
    {
        /// <summary>
        /// Used only when the SQL script property is added.
        /// </summary>
        private readonly ITextCache textCache;

        public UserDataTypeModelBuilder(ITextCache textCache)
        {
            this.textCache = textCache;
        }
        #region IModelBuilder Members

        public IDocModel Build(IDocModel parentDoc)
        {
            IDocModel result = new DocModel("UserDataType") { Owner = parentDoc }
                .AddProperty(new IncludableProperty("Nulls", null, PresentationType.List, SqlDocumenterSR.PropertyNameNulls))
                .AddProperty(new IncludableProperty("BaseTypeName", null, PresentationType.List, SqlDocumenterSR.PropertyNameBaseType))
                .AddProperty(new IncludableProperty("Default", null, PresentationType.List, SqlDocumenterSR.PropertyNameDefault))
                .AddProperty(new IncludableProperty("BoundRule", null, PresentationType.List, SqlDocumenterSR.PropertyNameBoundRule))
                .AddProperty(new IncludableProperty("Length", null, PresentationType.List, SqlDocumenterSR.PropertyNameLength))
                .AddMember(new IncludableProperty("Description", null, PresentationType.Message, true, SqlDocumenterSR.PropertyNameDescription))
                .AddMember(new IncludableProperty("Permissions", null, PresentationType.Grid, true, SqlDocumenterSR.PropertyNamePermissions))
                .AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Grid, true, SqlDocumenterSR.PropertyNameExtendedProperties))
                .AddMember(new IncludableProperty("SqlScript", null, PresentationType.Sql, true, DocumenterSR.PropertyNameSqlScript))
                .AddMember(new IncludableProperty("DependsOn", null, PresentationType.DependencyList, true, SqlDocumenterSR.PropertyNameDependsOn))
                .AddMember(new IncludableProperty("UsedBy", null, PresentationType.DependencyList, true, SqlDocumenterSR.PropertyNameUsedBy));
            return result;
        }

        public IDocModel Build(IDbObjectModel model, IDocModel modelOwner, BuilderContext context)
        {
            var dataType = (SqlAliasDataTypeModel)model;
            var doc = new DocModel("UserDataType");
            doc.ImageId = 1242;
            doc.Name = dataType.ModelName.FullName;
            doc.Owner = modelOwner;

            // The object two Parent levels up decides description visibility: a system object
            // hides it. The same object is passed to AddPermissions below.
            var isDescriptionVisible = !dataType.Parent.Object.Parent.Object.IsSystem;

            doc.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(dataType), PresentationType.Message, isDescriptionVisible, SqlDocumenterSR.PropertyNameDescription));
            // Nulls holds the negation of Nullable, so it is true when the type rejects nulls.
            doc.AddProperty(new IncludableProperty("Nulls", !dataType.Nullable, PresentationType.List, SqlDocumenterSR.PropertyNameNulls))
                .AddProperty(new IncludableProperty("BaseTypeName", dataType.BaseType.Name, PresentationType.List, SqlDocumenterSR.PropertyNameBaseType))
                .AddProperty(new IncludableProperty("Default", dataType.GetReference("DefaultObject"), PresentationType.List, SqlDocumenterSR.PropertyNameDefault))
                .AddProperty(new IncludableProperty("BoundRule", dataType.GetReference("Rule"), PresentationType.List, SqlDocumenterSR.PropertyNameBoundRule))
                .AddProperty(new IncludableProperty("Length", dataType.Length, PresentationType.List, SqlDocumenterSR.PropertyNameLength));
            ModelHelpers.AddPermissions(dataType, dataType.Parent.Object.Parent.Object, doc);
            ModelHelpers.AddExtendedProperties(dataType, doc);
            // context and its Container are dereferenced here, so this overload needs a non-null
            // context.
            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, textCache, dataType, doc);
            return doc;
        }

        public void BuildDependencies(IDocModel modelObject, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
            // Must run after the Default and Rule documents exist, and only once per document: the
            // cast below expects Value to still be the reference set by Build.
            IProperty defaultProperty = modelObject.GetProperty("Default");
            if (defaultProperty.Value != null) //now it contains reference, but later it must contains IDocModel
            {
                IDbObjectReference defaultObjectRef = (IDbObjectReference)defaultProperty.Value;
                // Matches a document whose Name equals the referenced object's FullName exactly;
                // e.g. a reference with FullName "dbo.D1" finds only a document named "dbo.D1".
                // The dictionary indexer throws if docCollections has no Default entry.
                defaultProperty.Value = docCollections[DbObjectType.Default].FirstOrDefault(d => String.Equals(d.Name, defaultObjectRef.Object.FullName));
            }
            // Covers both a missing reference and an unmatched one, so after this step Value is
            // never null.
            if (defaultProperty.Value == null)
            {
                defaultProperty.Value = String.Empty;
            }
            IProperty ruleProperty = modelObject.GetProperty("BoundRule");
            if (ruleProperty.Value != null) //now it contains reference, but later it must contains IDocModel
            {
                IDbObjectReference ruleObjectRef = (IDbObjectReference)ruleProperty.Value;
                // Same lookup against the Rule collection, which must be present whenever a rule
                // is bound.
                ruleProperty.Value = docCollections[DbObjectType.Rule].FirstOrDefault(r => String.Equals(r.Name, ruleObjectRef.Object.FullName));
            }
            if (ruleProperty.Value == null)
            {
                ruleProperty.Value = string.Empty;
            }

            // Permission entries are resolved last, against the same collections.
            ModelHelpers.ResolvePermissionDependencies(modelObject, docCollections);
        }

        #endregion

    }
}
