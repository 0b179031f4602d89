/*
 * Builds the documentation model for a view, either as a template with every entry's value left
 * null or filled from a view object. The filled overload casts the object to a view model and
 * copies its settings and dates into properties. It hands columns, indexes, statistics and
 * triggers to their own builders, each given the new model as owner, and lets shared helpers add
 * permissions, extended properties and the SQL script. BuildDependencies runs as a separate later
 * step over collections of built models.
 */
namespace ViewDocumenter
{
	using System;
	using System.Runtime.CompilerServices;
	using Devart.SytaTor;
	using Devart.SytaTor.DbObjectModels;
	using Devart.SytaTor.DbObjectModels.SqlServer;
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.SqlServer;
	using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
	using System.Collections.Generic;
	internal class ViewDocModelBuilder : IModelBuilder, IEmptyModelBuilder
	{
		/// <summary>
		/// Kept from construction and used only when the SQL script property is added in the filled
		/// Build.
		/// </summary>
		private ITextCache textCache;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ViewDocModelBuilder(ITextCache textCache)
		{
			this.textCache = textCache;
		}

		/// <summary>
		/// Creates the template: the same entry keys as the filled model, but every value is null,
		/// so no view object or context is needed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public  IDocModel Build(IDocModel owner)
		{
			var docModel = new DocModel("View") { Owner = owner };
			// Entries added through AddProperty use PresentationType.MultiValue, while those added
			// through AddMember below are text, tables, source or lists.
			docModel.AddProperty(new IncludableProperty("Collation", null, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameCollationName));
			docModel.AddProperty(new IncludableProperty("AnsiNulls", null, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameANSINulls));
			docModel.AddProperty(new IncludableProperty("Quoted", null, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameQuotedIdentifierOn));
			docModel.AddProperty(new IncludableProperty("Encrypted", null, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameEncrypted));
			docModel.AddProperty(new IncludableProperty("SchemaBound", null, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameSchemaBound));
			docModel.AddProperty(new IncludableProperty("Created", null, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameCreated));
			docModel.AddProperty(new IncludableProperty("LastModified", null, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameLastModified));
			docModel.AddMember(new IncludableProperty("Description", null, PresentationType.MultiLineText, SqlDocumenterSR.PropertyNameDescription));
			docModel.AddMember(new IncludableProperty("Columns", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameColumns));
			docModel.AddMember(new IncludableProperty("Indexes", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameIndexes));
			docModel.AddMember(new IncludableProperty("Statistics", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameStatistics));
			docModel.AddMember(new IncludableProperty("SpatialIndexes", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameSpatialIndexes));
			docModel.AddMember(new IncludableProperty("DmlTriggers", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameTriggers));
			docModel.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
			docModel.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
			// The caption for the script comes from DocumenterSR rather than SqlDocumenterSR,
			// unlike every other entry here.
			docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.SourceCode, true, DocumenterSR.PropertyNameSqlScript)); 

			docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependsOn)); 

			docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameUsedBy));
			return docModel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public  IDocModel Build(IDbObjectModel dbObject, IDocModel owner, BuilderContext context)
		{
			// A direct cast, so passing any object that is not a SqlViewModel throws
			// InvalidCastException instead of returning null.
			var model = (SqlViewModel)dbObject;
			var docModel = new DocModel("View");
			docModel.Name = model.ModelName.FullName;
			docModel.ImageId = 1224;
			{
				// The Description member is enabled only when the object two Parent.Object steps
				// above the view is not marked IsSystem; the other table members below are always
				// enabled.
				var isEnabled = !model.Parent.Object.Parent.Object.IsSystem;
				docModel.AddMember(new IncludableProperty("Description", Formatting.ModelHelpers.GetDescription(model), PresentationType.MultiLineText, isEnabled, SqlDocumenterSR.PropertyNameDescription));
			}

			// Owner is set after Description is added, whereas the template sets it in the object
			// initializer.
			docModel.Owner = owner;
			// Collation is always an empty string here, not a value read from the view.
			docModel.AddProperty(new IncludableProperty("Collation", string.Empty, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameCollationName));
			docModel.AddProperty(new IncludableProperty("AnsiNulls", model.AnsiNulls, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameANSINulls));
			docModel.AddProperty(new IncludableProperty("Quoted", model.AnsiQuotes, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameQuotedIdentifierOn));
			docModel.AddProperty(new IncludableProperty("Encrypted", model.IsEncrypted, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameEncrypted));
			docModel.AddProperty(new IncludableProperty("SchemaBound", model.IsSchemaBound, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameSchemaBound));
			docModel.AddProperty(new IncludableProperty("Created", model.CreateDate, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameCreated));
			docModel.AddProperty(new IncludableProperty("LastModified", model.ModifyDate, PresentationType.MultiValue, SqlDocumenterSR.PropertyNameLastModified));
			// Each child builder gets docModel as its owner argument, so its rows are attached to
			// this view's model.
			var columnBuilder = new ColumnBuilders.ColumnModelBuilder();
			docModel.AddMember(new IncludableProperty("Columns", columnBuilder.BuildColumns(model.Columns, docModel), PresentationType.Table, true, SqlDocumenterSR.PropertyNameColumns));
			var indexBuilder = new App.Documenter.Index.IndexDocumentBuilder();
			// The same index members are read twice: here for the non-full-text index table and
			// again for the spatial index table, each builder choosing its own subset.
			docModel.AddMember(new IncludableProperty("Indexes", indexBuilder.BuildNonFullTextIndexDocs(model.Members.GetMembersOfType(DbObjectType.Index), docModel), PresentationType.Table, true, SqlDocumenterSR.PropertyNameIndexes));
			var statisticBuilder = new App.Documenter.Statistics.StatisticDocumentBuilder();
			docModel.AddMember(new IncludableProperty("Statistics", statisticBuilder.GetStatisticCollection(model.Members.GetMembersOfType(DbObjectType.Statistic), docModel), PresentationType.Table, true, SqlDocumenterSR.PropertyNameStatistics));
			docModel.AddMember(new IncludableProperty("SpatialIndexes", indexBuilder.BuildSpatialIndexDocs(model.Members.GetMembersOfType(DbObjectType.Index), docModel), PresentationType.Table, true, SqlDocumenterSR.PropertyNameSpatialIndexes));
			var triggerBuilder = new TriggerDocs.TriggerModelBuilder();
			docModel.AddMember(new IncludableProperty("DmlTriggers", triggerBuilder.BuildTriggers(model.Triggers, docModel), PresentationType.Table, true, SqlDocumenterSR.PropertyNameTriggers));
			// Receives the same grandparent object used for the IsSystem check, along with the
			// view and the model it adds to.
			Formatting.ModelHelpers.AddPermissions(model, model.Parent.Object.Parent.Object, docModel);
			Formatting.ModelHelpers.AddExtendedProperties(model, docModel);
			// Draws on the container and connection support carried by the context, plus the text
			// cache passed to the constructor.
			ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, textCache, model, docModel);
			return docModel;
		}

		/// <summary>
		/// Runs separately from Build, after models for the other object types have been collected
		/// by DbObjectType, so permission entries can be resolved against them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public  void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			Formatting.ModelHelpers.ResolvePermissionDependencies(docModel, docCollections);
		}
	}
}
