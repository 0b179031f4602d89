using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;

namespace AssemblyDocumenter
{
    /// <summary>
    /// Represents a builder for docModel of CLR assemblies: description, files, permissions,
    /// extended properties and script. Named by the assembly's own name, which the CLR objects'
    /// builders match when they link their assembly.
    /// </summary>
    internal class AssemblyModelBuilder : IModelBuilder, IEmptyModelBuilder
    {
        private readonly ITextCache textCache;

        public AssemblyModelBuilder(ITextCache textCache)
        {
            this.textCache = textCache;
        }

        public IDocModel Build(IDocModel ownerDocModel)
        {
            DocModel docModel = new DocModel("Assembly") { Owner = ownerDocModel };
            docModel.AddMember(new IncludableProperty("Description", null, PresentationType.Text, SqlDocumenterSR.PropertyNameDescription));
            docModel.AddProperty(new IncludableProperty("FileName", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFileName));
            docModel.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
            docModel.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
            docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, DocumenterSR.PropertyNameSqlScript));
            docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependsOn));
            docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameUsedBy));
            return docModel;
        }

        public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
        {
            SqlAssemblyModel assemblyModel = (SqlAssemblyModel)model;
            DocModel docModel = new DocModel("Assembly");
            docModel.ImageId = 3320;
            docModel.Name = model.Name;
            docModel.Owner = owner;
            docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(model), PresentationType.Text, !assemblyModel.Parent.Object.IsSystem, SqlDocumenterSR.PropertyNameDescription));
            docModel.AddProperty(new IncludableProperty("FileName", string.Join(", ", assemblyModel.Files.Select(f => f.FileName)), PresentationType.Text, SqlDocumenterSR.PropertyNameFileName));
            ModelHelpers.AddPermissions(assemblyModel, assemblyModel.Parent.Object, docModel);
            ModelHelpers.AddExtendedProperties(assemblyModel, docModel);
            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, textCache, assemblyModel, docModel);
            return docModel;
        }

        public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
            ModelHelpers.ResolvePermissionDependencies(docModel, docCollections);
        }
    }
}
