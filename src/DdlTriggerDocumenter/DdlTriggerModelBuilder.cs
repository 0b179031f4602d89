/*
 * Turns a SQL Server DDL trigger into a "DdlTrigger" document model in two passes. The first Build
 * returns a template in which every property and member holds null. The second Build reads a
 * SqlTriggerModel to fill the settings, then adds a description, extended properties and the SQL
 * script. BuildDependencies must run after that: it replaces the stored assembly reference with
 * the matching Assembly document model, or with an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Formatting;

namespace DdlTriggerDocumenter
{
    internal class DdlTriggerModelBuilder : IModelBuilder, IEmptyModelBuilder
    {
        public DdlTriggerModelBuilder(ITextCache cache)
        {
            m_cache = cache;
        }

        /// <summary>
        /// Settings go through AddProperty and document sections through AddMember. Every section
        /// except Description passes true for the extra constructor flag.
        /// </summary>
        public IDocModel Build(IDocModel parentModel)
        {
            var model = new DocModel("DdlTrigger")
            {
                Owner = parentModel
            };

            model.AddProperty(new IncludableProperty(
                "AnsiNulls",
                null,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameANSINulls));

            model.AddProperty(new IncludableProperty(
                "Quoted",
                null,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameQuotedIdentifierOn));

            model.AddProperty(new IncludableProperty(
                "Encrypted",
                null,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameEncrypted));

            model.AddProperty(new IncludableProperty(
                "Disabled",
                null,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameDisabled));

            model.AddProperty(new IncludableProperty(
                "OnTrigger",
                null,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameOn));

            model.AddProperty(new IncludableProperty(
                "ExecuteAs",
                null,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameExecuteAs));

            model.AddProperty(new IncludableProperty(
                "Assembly",
                null,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameAssembly));

            model.AddMember(new IncludableProperty(
                "Description",
                null,
                PresentationType.Plain,
                SqlDocumenterSR.PropertyNameDescription));

            model.AddMember(new IncludableProperty(
                "ExtendedProperties",
                null,
                PresentationType.Table,
                true,
                SqlDocumenterSR.PropertyNameExtendedProperties));

            model.AddMember(new IncludableProperty(
                "SqlScript",
                null,
                PresentationType.CodeScript,
                true,
                DocumenterSR.PropertyNameSqlScript));

            model.AddMember(new IncludableProperty(
                "DependsOn",
                null,
                PresentationType.RefAndDescr,
                true,
                SqlDocumenterSR.PropertyNameDependsOn));

            model.AddMember(new IncludableProperty(
                "UsedBy",
                null,
                PresentationType.RefAndDescr,
                true,
                SqlDocumenterSR.PropertyNameUsedBy));
            return model;
        }

        /// <summary>
        /// dbObject must be a SqlTriggerModel, because the cast throws InvalidCastException for any
        /// other model type.
        /// </summary>
        public IDocModel Build(IDbObjectModel dbObject, IDocModel node, BuilderContext context)
        {
            var triggerModel = (SqlTriggerModel)dbObject;
            var model = new DocModel("DdlTrigger")
            {
                ImageId = 1259,
                Name = triggerModel.Name,
                Owner = node
            };

            // Description is flagged as included only when the trigger's parent object is not a
            // system object.
            var enabled = !triggerModel.Parent.Object.IsSystem;
            model.AddMember(new IncludableProperty(
                "Description",
                ModelHelpers.GetDescription(triggerModel),
                PresentationType.Plain,
                enabled,
                SqlDocumenterSR.PropertyNameDescription));

            model.AddProperty(new IncludableProperty(
                "AnsiNulls",
                triggerModel.AnsiNulls,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameANSINulls));

            model.AddProperty(new IncludableProperty(
                "Quoted",
                triggerModel.AnsiQuotes,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameQuotedIdentifierOn));

            model.AddProperty(new IncludableProperty(
                "Encrypted",
                triggerModel.IsEncrypted,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameEncrypted));

            // The source model records Enabled but the document shows Disabled, so the value is
            // negated: an enabled trigger yields false.
            model.AddProperty(new IncludableProperty(
                "Disabled",
                !triggerModel.Enabled,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameDisabled));

            // If ExecutionTime is exactly "FOR" (ordinal, case-sensitive), the On entry is an
            // empty string. Any other value, "for" in lower case included, shows ExecutionEvents
            // as text.
            string execEventStr = string.Equals(triggerModel.ExecutionTime, "FOR", System.StringComparison.Ordinal)
                ? string.Empty
                : triggerModel.ExecutionEvents.ToString();
            model.AddProperty(new IncludableProperty(
                "OnTrigger",
                execEventStr,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameOn));

            model.AddProperty(new IncludableProperty(
                "ExecuteAs",
                triggerModel.ExecuteAs,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameExecuteAs));

            // The raw Assembly reference is stored here and is swapped for a document model only
            // in BuildDependencies, once all Assembly models exist.
            model.AddProperty(new IncludableProperty(
                "Assembly",
                triggerModel.Assembly,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameAssembly));

            ModelHelpers.AddExtendedProperties(triggerModel, model);

            // m_cache is passed to the shared helper that adds the SqlScript member, using the
            // container and connection from context.
            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, m_cache, dbObject, model);

            return model;
        }

        /// <summary>
        /// NoInlining stops the JIT from inlining this method, so it keeps its own stack frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BuildDependencies(IDocModel model, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
            var prop = model.GetProperty("Assembly");
            if (prop.Value != null)
            {
                // The cast relies on Build having stored triggerModel.Assembly as an
                // IDbObjectReference. The first Assembly document model with an ordinally equal
                // name replaces it, and null is stored when no name matches.
                var assemblyRef = (IDbObjectReference)prop.Value;
                prop.Value = docCollections[DbObjectType.Assembly].FirstOrDefault(a => string.Equals(a.Name, assemblyRef.Name));
            }

            // After this step the value is never null: a trigger with no assembly, or whose
            // assembly was not found, ends up with an empty string.
            if (prop.Value == null)
            {
                prop.Value = string.Empty;
            }
        }

        /// <summary>
        /// Set once in the constructor and used only for the SQL script lookup.
        /// </summary>
        private ITextCache m_cache;
    }
}
