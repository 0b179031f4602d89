/*
 * Turns a SQL Server partition scheme into a "PartitionScheme" document model in two passes. The
 * first Build returns a template in which every entry holds null. The second Build fills the
 * owner, the partition function name, the description, extended properties, filegroup names and
 * the SQL script from a SqlPartitionSchemeModel. The function and the filegroups both come from
 * the scheme's References. BuildDependencies then replaces the stored function name with the
 * matching PartitionFunction document model.
 */
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Formatting;

namespace PartitionSchemeDocumenter
{
    internal class PartitionSchemeModelBuilder : IModelBuilder, IEmptyModelBuilder
    {
        public PartitionSchemeModelBuilder(ITextCache cache)
        {
            m_cache = cache;
        }

        public IDocModel Build(IDocModel parentModel)
        {
            // The template's model name matches the one Build below gives real entries,
            // "PartitionScheme".
            var model = new DocModel("PartitionScheme")
            {
                Owner = parentModel
            };

            model.AddProperty(new IncludableProperty(
                "PartitionOwner",
                null,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNamePartitionOwner));

            model.AddProperty(new IncludableProperty(
                "PartitionSchemaFunction",
                null,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNamePartitionSchemaFunction));

            model.AddMember(new IncludableProperty(
                "Description",
                null,
                PresentationType.Plain,
                SqlDocumenterSR.PropertyNameDescription));

            // The template adds FileGroups with RefAndDescr presentation. The real build adds it
            // as a TreeList, and only when filegroups exist.
            model.AddMember(new IncludableProperty(
                "FileGroups",
                null,
                PresentationType.RefAndDescr,
                true,
                "FileGroups"));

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

        public IDocModel Build(IDbObjectModel dbObject, IDocModel node, BuilderContext context)
        {
            var schemeModel = (SqlPartitionSchemeModel)dbObject;
            var model = new DocModel("PartitionScheme");
            model.Name = schemeModel.ModelName.Name;
            model.ImageId = 3312;

            model.Owner = node;

            // Description is flagged as included only when the scheme's parent object is not a
            // system object.
            var enabled = !schemeModel.Parent.Object.IsSystem;
            model.AddMember(new IncludableProperty(
                "Description",
                ModelHelpers.GetDescription(schemeModel),
                PresentationType.Plain,
                enabled,
                SqlDocumenterSR.PropertyNameDescription));

            model.AddProperty(new IncludableProperty(
                "PartitionOwner",
                schemeModel.Parent.Name,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNamePartitionOwner));

            // The first reference whose Object is a SqlPartitionFunctionModel supplies the
            // function. Only its name is stored, as a string that BuildDependencies later
            // resolves.
            var parFunction = schemeModel.References.Where(r => r.Object is SqlPartitionFunctionModel)
                .FirstOrDefault()
                .Object as SqlPartitionFunctionModel;
            model.AddProperty(new IncludableProperty(
                "PartitionSchemaFunction",
                parFunction.Name,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNamePartitionSchemaFunction));

            ModelHelpers.AddExtendedProperties(schemeModel, model);

            if (schemeModel.References != null)
            {
                // Filegroups are the references typed FileGroup, kept in reference order. Count()
                // runs this query once for the check, and GetFileGroupsList runs it again to
                // collect the names.
                var fileGroups = schemeModel.References
                .Where(r => r.Type == DbObjectType.FileGroup)
                .Select(r => r.Object as SqlDbFileGroupModel);
                // A scheme with no FileGroup references gets no FileGroups member at all, not an
                // empty one.
                if (fileGroups != null && fileGroups.Count() > 0)
                {
                    model.AddMember(new IncludableProperty(
                     "FileGroups",
                     GetFileGroupsList(fileGroups, model),
                     PresentationType.TreeList,
                     true,
                     "FileGroups"));
                }
            }

            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, m_cache, dbObject, model);

            return model;
        }

        public void BuildDependencies(IDocModel model, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
            var prop = model.GetProperty("PartitionSchemaFunction");
            // The value is cast to string, so this must run after Build stored the function name
            // there.
            var funcName = (string)model.GetProperty("PartitionSchemaFunction").Value;
            // The first PartitionFunction model with an ordinally equal name replaces the string
            // and ends the method. With no match, the property keeps the plain name string.
            foreach (IDocModel pfModel in docCollections[DbObjectType.PartitionFunction])
            {
                if(string.Equals(funcName, pfModel.Name))
                {
                    prop.Value = pfModel;
                    return;
                }
            }
        }

        /// <summary>
        /// Returns the filegroup names as objects, in enumeration order, with capacity preset to
        /// the count. For example, filegroups FG1 and FG2 give the two-item list [FG1, FG2].
        /// </summary>
        private List<object> GetFileGroupsList(
            IEnumerable<SqlDbFileGroupModel> fileGroups,
            DocModel model = null)
        {
            var list = new List<object>(fileGroups.Count());
            foreach (SqlDbFileGroupModel fgModel in fileGroups)
            {
                list.Add(fgModel.Name);
            }
            return list;
        }

        private ITextCache m_cache;
    }
}
