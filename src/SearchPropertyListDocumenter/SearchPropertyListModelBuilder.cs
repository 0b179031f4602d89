/*
 * Turns a SQL Server search property list into a "SearchPropertyList" document model in two
 * passes. The first Build returns a template whose owner, SQL script, permissions and dependency
 * entries all hold null. The second Build fills the owner name, permissions and script from a
 * SqlSearchPropertyListModel. BuildDependencies then swaps the owner name for the matching User
 * document model and resolves the permission entries.
 */
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Formatting;

namespace SearchPropertyListDocumenter
{
    internal class SearchPropertyListModelBuilder : IModelBuilder, IEmptyModelBuilder
    {
        public SearchPropertyListModelBuilder(ITextCache cache)
        {
            m_cache = cache;
        }

        public IDocModel Build(IDocModel parentModel)
        {
            var model = new DocModel("SearchPropertyList")
            {
                Owner = parentModel
            };

            model.AddProperty(new IncludableProperty(
                "UserOwner",
                null,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameOwner));

            model.AddMember(new IncludableProperty(
                "SqlScript",
                null,
                PresentationType.CodeScript,
                true,
                DocumenterSR.PropertyNameSqlScript));

            model.AddMember(new IncludableProperty(
                "Permissions",
                null,
                PresentationType.Table,
                true,
                SqlDocumenterSR.PropertyNamePermissions));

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
            var model = new DocModel("SearchPropertyList");
            var searchPropertyListModel = (SqlSearchPropertyListModel)dbObject;
            model.Name = searchPropertyListModel.ModelName.Name;
            model.ImageId = 3319;

            model.Owner = node;

            model.AddProperty(new IncludableProperty(
                "UserOwner",
                searchPropertyListModel.Owner.Name,
                PresentationType.Common,
                SqlDocumenterSR.PropertyNameOwner));

            // Permissions are gathered for the list together with its parent object.
            ModelHelpers.AddPermissions(searchPropertyListModel, searchPropertyListModel.Parent.Object, model);

            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, m_cache, dbObject, model);

            return model;
        }

        public void BuildDependencies(IDocModel model, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
            var ownerProp = model.GetProperty("UserOwner");
            // The cast to string assumes Build stored Owner.Name here and nothing has replaced it
            // since.
            var ownerName = (string)ownerProp.Value;
            // foreach casts each User entry to DocModel, so every item in that collection must be
            // a DocModel. The first ordinally equal name replaces the string and stops the search.
            // With no match, the name string stays.
            foreach (DocModel docModel in docCollections[DbObjectType.User])
            {
                if (string.Equals(docModel.Name, ownerName))
                {
                    ownerProp.Value = docModel;
                    break;
                }
            }

            // Permission references are resolved in the same pass, after the owner.
            ModelHelpers.ResolvePermissionDependencies(model, docCollections);
        }

        private ITextCache m_cache;
    }
}
