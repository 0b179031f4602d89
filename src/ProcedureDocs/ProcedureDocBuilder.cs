/*
 * Builds doc models for stored procedures using the same two passes as other object builders.
 * Build(owner) gives a null-valued template, and Build(model, owner, context) fills the SET
 * options, encryption, EXECUTE AS, assembly, description, parameters, permissions, extended
 * properties and script. BuildDependencies later resolves references. Parameters are handled by a
 * fresh ParameterDocBuilder in both passes, and the parameter doc models stored during Build are
 * the ones resolved in BuildDependencies. Assembly starts as a db object reference and ends as
 * either an assembly doc model or an empty string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Devart.SytaTor;
using Devart.SytaTor.SqlServer;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DocBuilders;
using Formatting;

namespace ProcedureDocs
{
	/// <summary>
	/// Procedure model builder
	/// </summary>
	class ProcedureDocBuilder : IModelBuilder, IEmptyModelBuilder
	{
		/// <summary>
		/// Passed to ModelBuilderUtils.AddSqlScriptProperty when the script member of a populated
		/// model is built.
		/// </summary>
		private ITextCache m_textCache;

        public ProcedureDocBuilder(ITextCache textCache)
        {
            m_textCache = textCache;
        }

		#region Members

		/// <summary>
		/// Builds empty from db type name and description in first line
		/// </summary>
		/// <param name="owner">Parent empty model</param>
		/// <returns>Db object doc model</returns>
		public IDocModel Build(IDocModel owner)
		{
            // Values are null here, so the template only fixes which properties and members exist,
            // how they are presented and their captions.
            DocModel result = new DocModel("Procedure") { Owner = owner };

            result.AddProperty(new IncludableProperty("AnsiNulls", null, PresentationType.Object, SqlDocumenterSR.PropertyNameANSINulls));
            result.AddProperty(new IncludableProperty("Quoted", null, PresentationType.Object, SqlDocumenterSR.PropertyNameQuotedIdentifierOn));
            result.AddProperty(new IncludableProperty("Encrypted", null, PresentationType.Object, SqlDocumenterSR.PropertyNameEncrypted));
            result.AddProperty(new IncludableProperty("ExecuteAs", null, PresentationType.Object, SqlDocumenterSR.PropertyNameExecuteAs));
            result.AddProperty(new IncludableProperty("Assembly", null, PresentationType.Object, SqlDocumenterSR.PropertyNameAssembly));

            result.AddMember(new IncludableProperty("Description", null, default(PresentationType), SqlDocumenterSR.PropertyNameDescription));
            result.AddMember(new IncludableProperty("Parameters", null, PresentationType.Block, true, SqlDocumenterSR.PropertyNameParameters));
            result.AddMember(new IncludableProperty("Permissions", null, PresentationType.Block, true, SqlDocumenterSR.PropertyNamePermissions));
            result.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Block, true, SqlDocumenterSR.PropertyNameExtendedProperties));
            result.AddMember(new IncludableProperty("SqlScript", null, PresentationType.SqlScript, true, DocumenterSR.PropertyNameSqlScript));
            result.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependsOn));
            result.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameUsedBy));

			return result;
		}


		/// <summary>
		/// Builds db object doc model
		/// </summary>
		/// <param name="model">Db object model</param>
		/// <param name="context">Builder context</param>
		/// <returns>Db object doc model</returns>
		public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
		{
			SqlProcedureModel typedModel = (SqlProcedureModel)model;
			DocModel result = new DocModel("Procedure");

			result.ImageId = 1233;
			// The doc model is named with the model's full name, not model.Name.
			result.Name = typedModel.ModelName.FullName;
			result.Owner = owner;
			
			// Visibility depends only on whether the procedure's grandparent (parent of its
			// parent) is a system object, not on the procedure itself.
			bool visible = !typedModel.Parent.Object.Parent.Object.IsSystem;
			// Must be added before parameters are built, because ParameterDocBuilder.Build reads
			// the owner's "Description" member to decide each parameter's description visibility.
			result.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(typedModel), default(PresentationType), visible, SqlDocumenterSR.PropertyNameDescription));
			result.AddProperty(new IncludableProperty("AnsiNulls", typedModel.AnsiNulls, PresentationType.Object, SqlDocumenterSR.PropertyNameANSINulls));
            result.AddProperty(new IncludableProperty("Quoted", typedModel.AnsiQuotes, PresentationType.Object, SqlDocumenterSR.PropertyNameQuotedIdentifierOn));
            result.AddProperty(new IncludableProperty("Encrypted", typedModel.IsEncrypted, PresentationType.Object, SqlDocumenterSR.PropertyNameEncrypted));
            result.AddProperty(new IncludableProperty("ExecuteAs", typedModel.ExecuteAs, PresentationType.Object, SqlDocumenterSR.PropertyNameExecuteAs));
			result.AddProperty(new IncludableProperty("Assembly", typedModel.Assembly, PresentationType.Object, SqlDocumenterSR.PropertyNameAssembly));

			ParameterDocBuilder parameterModelBuilder = new ParameterDocBuilder();
            // Only members of type Parameter are passed on, with this procedure's doc model as
            // their owner.
            IncludableList<IDocModel> parameterDocModels = parameterModelBuilder.BuildParameters(typedModel.Members.GetMembersOfType(DbObjectType.Parameter), result);
            result.AddMember(new IncludableProperty("Parameters", parameterDocModels, PresentationType.Block, true, SqlDocumenterSR.PropertyNameParameters));

			// Permissions are gathered against the same grandparent object used for the visibility
			// check.
			ModelHelpers.AddPermissions(typedModel, typedModel.Parent.Object.Parent.Object, result);
			ModelHelpers.AddExtendedProperties(typedModel, result);
            // Reads context.Container and context.ConnectionSupport, so a populated build needs a
            // non-null context.
            ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, m_textCache, typedModel, result);

			return result;
		}


		/// <summary>
		/// Builds database object doc model dependencies
		/// </summary>
		/// <param name="docModel">Database object doc model</param>
		/// <param name="docCollections"></param>
		public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			ParameterDocBuilder parameterModelBuilder = new ParameterDocBuilder();
			// Expects the parameter list stored by the populated Build; on a template model the
			// value is null and the enumeration would fail.
			foreach (IDocModel parameter in (IEnumerable<IDocModel>)docModel.GetMember("Parameters").Value)
				parameterModelBuilder.BuildDependencies(parameter, docCollections);
			
			IProperty assemblyProp = docModel.GetProperty("Assembly");
			// The reference is replaced by the first assembly doc model whose name matches
			// ordinally; docCollections must contain an Assembly entry.
			if (assemblyProp.Value != null)
			{
				IDbObjectReference assemblyRef = (IDbObjectReference)assemblyProp.Value;
                assemblyProp.Value = docCollections[DbObjectType.Assembly].FirstOrDefault(a => string.Equals(a.Name, assemblyRef.Name));
			}
			// Catches both an assembly that was null from the start and a reference that found no
			// match, so the property never ends up null.
			if (assemblyProp.Value == null)
				assemblyProp.Value = string.Empty;			

			// Permission references are resolved last, after parameters and the assembly.
			ModelHelpers.ResolvePermissionDependencies(docModel, docCollections);
		}
		#endregion
	}
}
