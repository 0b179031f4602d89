/*
 * Builds documentation models for SQL Server user-defined table types. The single-argument Build
 * makes a template with the same property and member keys as the filled model, all with null
 * values. The three-argument Build fills them from a SqlTableTypeModel. Most storage, partition
 * and statistics properties are set to empty strings; Collation is taken from the first column
 * that has one, and Heap depends on whether any relational index exists. Columns, computed columns
 * and check constraints are delegated to ColumnModelBuilder and CheckConstraintModelBuilder.
 * BuildDependencies must run on a model from the filled Build, since it reads the Columns member
 * back as a collection of column doc models.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using CheckConstraintDocumentation;
using ColumnDocumentBuilders;
using Formatting;

namespace TableTypeDocumenter
{
	/// <summary>
	/// Represents the builder of table type model.
	/// </summary>
	internal class TableTypeDocumentBuilder : IModelBuilder, IEmptyModelBuilder
	{
		/// <summary>
		/// Cache handed to ModelBuilderUtils.AddSqlScriptProperty for the SQL script member.
		/// </summary>
		private ITextCache textCache;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public TableTypeDocumentBuilder(ITextCache textCache)
		{
			this.textCache = textCache;
		}

		#region IEmptyModelBuilder Members

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDocModel Build(IDocModel parent)
		{
			// Template values are null; the keys match those the filled Build adds, in the same
			// order.
			DocModel root = new DocModel("TableType");
			root.Owner = parent;
			// properties
			root.AddProperty(new IncludableProperty("Collation", null, PresentationType.Text, SqlDocumenterSR.PropertyNameCollationName));
			root.AddProperty(new IncludableProperty("FileGroup", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFileGroup));
			root.AddProperty(new IncludableProperty("FilestreamFileGroup", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamFileGroup));
			root.AddProperty(new IncludableProperty("IsPartitioned", null, PresentationType.Text, SqlDocumenterSR.PropertyNameIsPartitioned));
			root.AddProperty(new IncludableProperty("PartitionedColumn", null, PresentationType.Text, SqlDocumenterSR.PropertyNamePartitionedColumn));
			root.AddProperty(new IncludableProperty("PartitionScheme", null, PresentationType.Text, SqlDocumenterSR.PropertyNamePartitionScheme));
			root.AddProperty(new IncludableProperty("FileGroups", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFileGroups));
			root.AddProperty(new IncludableProperty("FilestreamPartitionScheme", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamPartitionScheme));
			root.AddProperty(new IncludableProperty("FilestreamFileGroups", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamFileGroups));
			root.AddProperty(new IncludableProperty("Heap", null, PresentationType.Text, SqlDocumenterSR.PropertyNameHeap));
			root.AddProperty(new IncludableProperty("FullTextCatalog", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFullTextCatalog));
			root.AddProperty(new IncludableProperty("FullText", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFullText));
			root.AddProperty(new IncludableProperty("Compression", null, PresentationType.Text, SqlDocumenterSR.PropertyNameCompression));
			root.AddProperty(new IncludableProperty("RowsCount", null, PresentationType.Text, SqlDocumenterSR.PropertyNameRowCount));
			root.AddProperty(new IncludableProperty("Created", null, PresentationType.Text, SqlDocumenterSR.PropertyNameCreated));
			root.AddProperty(new IncludableProperty("LastModified", null, PresentationType.Text, SqlDocumenterSR.PropertyNameLastModified));

			// members
			root.AddMember(new IncludableProperty("Columns", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameColumns));
			root.AddMember(new IncludableProperty("ComputedColumns", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameComputedColumns));
			root.AddMember(new IncludableProperty("CheckConstraints", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameCheckConstraints));
			root.AddMember(new IncludableProperty("Description", null, PresentationType.Html, true, SqlDocumenterSR.PropertyNameDescription));
			root.AddMember(new IncludableProperty("Permissions", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNamePermissions));
			root.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Table, true, SqlDocumenterSR.PropertyNameExtendedProperties));
			root.AddMember(new IncludableProperty("SqlScript", null, PresentationType.ScriptText, true, DocumenterSR.PropertyNameSqlScript));
			root.AddMember(new IncludableProperty("DependsOn", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameDependsOn));
			root.AddMember(new IncludableProperty("UsedBy", null, PresentationType.List, true, SqlDocumenterSR.PropertyNameUsedBy));

			return root;
		}

		#endregion

		#region IModelBuilder Members

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDocModel Build(IDbObjectModel model, IDocModel root, BuilderContext context)
		{
			// Throws InvalidCastException for any model that is not a SqlTableTypeModel.
			SqlTableTypeModel tableType = (SqlTableTypeModel)model;

			DocModel tableTypeModel = new DocModel("TableType");
			tableTypeModel.ImageId = 3353;
			tableTypeModel.Name = tableType.ModelName.FullName;
			tableTypeModel.Owner = root;

			// The description flag is true only when the object two parents up is not a system
			// object.
			bool isUserSchema = tableType.Parent.Object.Parent.Object.IsSystem == false;

			tableTypeModel.AddMember(new IncludableProperty(
				"Description",
				ModelHelpers.GetDescription(tableType),
				PresentationType.Html,
				isUserSchema,
				SqlDocumenterSR.PropertyNameDescription));

			// Stays empty when there are no columns or none has a collation.
			string collation = string.Empty;
			foreach (IColumnModel column in tableType.Columns)
			{
				// The first non-empty collation wins: columns with none, then X, then Y give X.
				if (!string.IsNullOrEmpty(column.Collation))
				{
					collation = column.Collation;
					break;
				}
			}

			tableTypeModel.AddProperty(new IncludableProperty("Collation", collation, PresentationType.Text, SqlDocumenterSR.PropertyNameCollationName));
			// These keys get empty strings rather than real values, so the filled model has every
			// key of the template.
			tableTypeModel.AddProperty(new IncludableProperty("FileGroup", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameFileGroup));
			tableTypeModel.AddProperty(new IncludableProperty("FilestreamFileGroup", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamFileGroup));
			tableTypeModel.AddProperty(new IncludableProperty("IsPartitioned", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameIsPartitioned));
			tableTypeModel.AddProperty(new IncludableProperty("PartitionedColumn", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNamePartitionedColumn));
			tableTypeModel.AddProperty(new IncludableProperty("PartitionScheme", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNamePartitionScheme));
			tableTypeModel.AddProperty(new IncludableProperty("FileGroups", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameFileGroups));
			tableTypeModel.AddProperty(new IncludableProperty("FilestreamPartitionScheme", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamPartitionScheme));
			tableTypeModel.AddProperty(new IncludableProperty("FilestreamFileGroups", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamFileGroups));
			// Heap is true when no index is a SqlRelationalIndexModel, including an empty index
			// list; one relational index makes it false.
			tableTypeModel.AddProperty(new IncludableProperty("Heap", !HasRelationalIndexes(tableType.Indexes), PresentationType.Text, SqlDocumenterSR.PropertyNameHeap));
			tableTypeModel.AddProperty(new IncludableProperty("FullTextCatalog", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameFullTextCatalog));
			tableTypeModel.AddProperty(new IncludableProperty("FullText", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameFullText));
			tableTypeModel.AddProperty(new IncludableProperty("Compression", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameCompression));
			tableTypeModel.AddProperty(new IncludableProperty("RowsCount", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameRowCount));
			tableTypeModel.AddProperty(new IncludableProperty("Created", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameCreated));
			tableTypeModel.AddProperty(new IncludableProperty("LastModified", string.Empty, PresentationType.Text, SqlDocumenterSR.PropertyNameLastModified));

			//Members
			var columnBuilder = new ColumnModelBuilder();
			// The column docs are built with this model as owner, and BuildDependencies later
			// reads this value back as IEnumerable<IDocModel>.
			tableTypeModel.AddMember(new IncludableProperty("Columns",
				columnBuilder.BuildColumns(tableType.Columns, tableTypeModel), PresentationType.Table, true,
				SqlDocumenterSR.PropertyNameColumns));

			tableTypeModel.AddMember(new IncludableProperty("ComputedColumns",
				columnBuilder.BuildComputedExpressions(tableType.Columns), PresentationType.Table, true,
				SqlDocumenterSR.PropertyNameComputedColumns));

			var tableObjectBuilder = new CheckConstraintModelBuilder();

			// Only members of type CheckConstraint are passed in, with this model as their owner.
			tableTypeModel.AddMember(new IncludableProperty("CheckConstraints",
				tableObjectBuilder.BuildCheckConstraintDocs(tableType.Members.GetMembersOfType(DbObjectType.CheckConstraint),
					tableTypeModel),
				PresentationType.Table, true, SqlDocumenterSR.PropertyNameCheckConstraints));

			// Permissions use the same grandparent object as the user-schema check.
			ModelHelpers.AddPermissions(tableType, tableType.Parent.Object.Parent.Object, tableTypeModel);
			ModelHelpers.AddExtendedProperties(tableType, tableTypeModel);

			//Sql script
			ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, textCache, tableType, tableTypeModel);

			return tableTypeModel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildDependencies(IDocModel model, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			// A separate ColumnModelBuilder from the one used in Build.
			var columnBuilder = new ColumnModelBuilder();
			// On a template model the Columns value is null, so the cast gives null and the
			// foreach throws NullReferenceException; only models from the filled Build are valid
			// here.
			foreach (var column in (IEnumerable<IDocModel>)model.GetMember("Columns").Value)
				columnBuilder.BuildDependencies(column, docCollections);

			// Permission dependencies are resolved after the column dependencies.
			ModelHelpers.ResolvePermissionDependencies(model, docCollections);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool HasRelationalIndexes(IList<IIndexModel> indexes)
		{
			foreach (IIndexModel index in indexes)
				if (index is SqlRelationalIndexModel)
					return true;
			return false;
		}

		#endregion
	}
}
