/*
 * Builds the documentation model for a SQL Server table. Its text properties cover storage,
 * partitioning, heap and full-text state, compression, row count and dates. Its members are filled
 * by the column, index, statistic, trigger, check-constraint and foreign-key builders, plus shared
 * helpers for permissions, extended properties and the SQL script. The single-argument Build
 * produces the same skeleton with null values. BuildDependencies runs later, when the doc models
 * of other objects exist, and swaps the stored full-text catalog reference and partition scheme
 * name for matching doc models, falling back to plain names. It expects a doc from the detailed
 * Build, since it reads Columns as doc models and PartitionScheme as a string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using App.Documenter.Index;
using App.Documenter.Statistics;
using CheckConstraintDocumentation;
using ColumnDocumentBuilders;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.SqlServer;
using ForeignKeyDocumentBuilders;
using Formatting;
using TriggerDocs;

namespace TableDocumentation
{
	/// <summary>
	/// Implements both builder interfaces: one Build overload fills a table doc from a database
	/// object model, the other returns an empty table doc.
	/// </summary>
	internal class TableModelBuilder : IModelBuilder, IEmptyModelBuilder
	{
		/// <summary>
		/// Key into the table's property bag, read with GetProperty&lt;string&gt; to fill the
		/// Compression property.
		/// </summary>
		private const byte CompressionPropertyId = 145;
		/// <summary>
		/// Key into the table's property bag, read as a nullable int to fill the RowsCount
		/// property.
		/// </summary>
		private const byte RowCountPropertyId = 144;

		/// <summary>
		/// Set once in the constructor and used only to build the SqlScript member through
		/// ModelBuilderUtils.AddSqlScriptProperty.
		/// </summary>
		private ITextCache textCache;
		public TableModelBuilder(ITextCache cache)
		{
			this.textCache = cache;
		}

		/// <summary>
		/// Builds an empty model whose properties and members are filled in later.
		/// </summary>
		/// <param name="owner">The owner.</param>
		/// <returns></returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDocModel Build(IDocModel owner)
		{
			// The properties below carry the same names, in the same order, as the ones the
			// detailed Build adds through itself, SetPartitionProperties and SetIndexProperties.
			DocModel docModel = new DocModel("Table") {Owner = owner};

			docModel.AddProperty(new IncludableProperty("Collation", null, PresentationType.Text, SqlDocumenterSR.PropertyNameCollationName));
			docModel.AddProperty(new IncludableProperty("FileGroup", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFileGroup));
			docModel.AddProperty(new IncludableProperty("FilestreamFileGroup", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamFileGroup));
			docModel.AddProperty(new IncludableProperty("IsPartitioned", null, PresentationType.Text, SqlDocumenterSR.PropertyNameIsPartitioned));
			docModel.AddProperty(new IncludableProperty("PartitionedColumn", null, PresentationType.Text, SqlDocumenterSR.PropertyNamePartitionedColumn));
			docModel.AddProperty(new IncludableProperty("PartitionScheme", null, PresentationType.Text, SqlDocumenterSR.PropertyNamePartitionScheme));
			docModel.AddProperty(new IncludableProperty("FileGroups", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFileGroups));
			docModel.AddProperty(new IncludableProperty("FilestreamPartitionScheme", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamPartitionScheme));
			docModel.AddProperty(new IncludableProperty("FilestreamFileGroups", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamFileGroups));
			docModel.AddProperty(new IncludableProperty("Heap", null, PresentationType.Text, SqlDocumenterSR.PropertyNameHeap));
			docModel.AddProperty(new IncludableProperty("FullTextCatalog", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFullTextCatalog));
			docModel.AddProperty(new IncludableProperty("FullText", null, PresentationType.Text, SqlDocumenterSR.PropertyNameFullText));
			docModel.AddProperty(new IncludableProperty("Compression", null, PresentationType.Text, SqlDocumenterSR.PropertyNameCompression));
			docModel.AddProperty(new IncludableProperty("RowsCount", null, PresentationType.Text, SqlDocumenterSR.PropertyNameRowCount));
			docModel.AddProperty(new IncludableProperty("Created", null, PresentationType.Text, SqlDocumenterSR.PropertyNameCreateDate));
			docModel.AddProperty(new IncludableProperty("LastModified", null, PresentationType.Text, SqlDocumenterSR.PropertyNameModifyDate));

			// Members hold nested content such as child models, scripts and references, whereas
			// the properties above hold single text values.
			docModel.AddMember(new IncludableProperty("Description", null, PresentationType.Html, SqlDocumenterSR.PropertyNameDescription));
			docModel.AddMember(new IncludableProperty("Columns", null, PresentationType.Model, true, SqlDocumenterSR.PropertyNameColumns));
			docModel.AddMember(new IncludableProperty("ComputedColumns", null, PresentationType.Model, true, SqlDocumenterSR.PropertyNameComputedColumns));
			docModel.AddMember(new IncludableProperty("Indexes", null, PresentationType.Model, true, SqlDocumenterSR.PropertyNameIndexes));
			docModel.AddMember(new IncludableProperty("Statistics", null, PresentationType.Model, true, SqlDocumenterSR.PropertyNameStatistics));
			docModel.AddMember(new IncludableProperty("SpatialIndexes", null, PresentationType.Model, true, SqlDocumenterSR.PropertyNameSpatialIndexes));
			docModel.AddMember(new IncludableProperty("DmlTriggers", null, PresentationType.Model, true, SqlDocumenterSR.PropertyNameTriggers));
			docModel.AddMember(new IncludableProperty("CheckConstraints", null, PresentationType.Model, true, SqlDocumenterSR.PropertyNameCheckConstraints));
			docModel.AddMember(new IncludableProperty("ForeignKeys", null, PresentationType.Model, true, SqlDocumenterSR.PropertyNameForeignKeys));
			docModel.AddMember(new IncludableProperty("Permissions", null, PresentationType.Model, true, SqlDocumenterSR.PropertyNamePermissions));
			docModel.AddMember(new IncludableProperty("ExtendedProperties", null, PresentationType.Model, true, SqlDocumenterSR.PropertyNameExtendedProperties));
			docModel.AddMember(new IncludableProperty("SqlScript", null, PresentationType.Script, true, Devart.SytaTor.DocumenterSR.PropertyNameSqlScript));
			docModel.AddMember(new IncludableProperty("DependsOn", null, PresentationType.References, true, SqlDocumenterSR.PropertyNameDependsOn));
			docModel.AddMember(new IncludableProperty("UsedBy", null, PresentationType.References, true, SqlDocumenterSR.PropertyNameUsedBy));
			return docModel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IDocModel Build(IDbObjectModel model, IDocModel owner, BuilderContext context)
		{
			// A model that is not a SqlTableModel makes this cast throw InvalidCastException, so
			// only table models may be routed here.
			SqlTableModel tableModel = (SqlTableModel)model;

			DocModel docModel = new DocModel("Table");

			docModel.Name = tableModel.ModelName.FullName;
			docModel.ImageId = 1210;

			docModel.Owner = owner;
			// Description is hidden when the object two Parent levels above the table is a system
			// object, or when the table is memory-optimized; this flag affects only the
			// Description member.
			bool visible = !tableModel.Parent.Object.Parent.Object.IsSystem && !tableModel.MemoryOptimization;
			docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(tableModel), PresentationType.Html, visible, SqlDocumenterSR.PropertyNameDescription));
			docModel.AddProperty(new IncludableProperty("Collation", tableModel.FileCollation.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameCollationName));
			docModel.AddProperty(new IncludableProperty("FileGroup", tableModel.FileGroup == null || tableModel.IsDefaultFileGroup ? String.Empty : tableModel.FileGroup.Name, PresentationType.Text, SqlDocumenterSR.PropertyNameFileGroup));

			string fileStreamGroupName = tableModel.FileStreamGroup == null || tableModel.IsDefaultFileStreamGroup ? String.Empty : tableModel.FileStreamGroup.Name;
			docModel.AddProperty(new IncludableProperty("FilestreamFileGroup", fileStreamGroupName, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamFileGroup));

			// The partition and index helpers run at this point so the property order matches the
			// skeleton Build.
			this.SetPartitionProperties(docModel, tableModel);

			this.SetIndexProperties(docModel, tableModel);

			// Both bag values go through GetValueOrNotSupported rather than being stored directly.
			string compression = tableModel.Properties.GetProperty<string>(CompressionPropertyId);
			docModel.AddProperty(new IncludableProperty("Compression", compression.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameCompression));

			int? rowCount = tableModel.Properties.GetProperty<int?>(RowCountPropertyId);
			docModel.AddProperty(new IncludableProperty("RowsCount", rowCount.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameRowCount));

			docModel.AddProperty(new IncludableProperty("Created", tableModel.CreateDate, PresentationType.Text, SqlDocumenterSR.PropertyNameCreated));
			docModel.AddProperty(new IncludableProperty("LastModified", tableModel.ModifyDate, PresentationType.Text, SqlDocumenterSR.PropertyNameLastModified));

			// One column builder serves both members, and both read the same Columns collection;
			// only BuildColumns receives the owning doc.
			var builder = new ColumnModelBuilder();
			docModel.AddMember(new IncludableProperty("Columns", builder.BuildColumns(tableModel.Columns, docModel), PresentationType.Model, true, SqlDocumenterSR.PropertyNameColumns));
			docModel.AddMember(new IncludableProperty("ComputedColumns", builder.BuildComputedExpressions(tableModel.Columns), PresentationType.Model, true, SqlDocumenterSR.PropertyNameComputedColumns));

			var indexBuilder = new IndexDocumentBuilder();
			docModel.AddMember(new IncludableProperty("Indexes", indexBuilder.BuildNonFullTextIndexDocs(tableModel.Members.GetMembersOfType(DbObjectType.Index), docModel), PresentationType.Model, true, SqlDocumenterSR.PropertyNameIndexes));

			var statisticBuilder = new StatisticDocumentBuilder();
			docModel.AddMember(new IncludableProperty("Statistics", statisticBuilder.GetStatisticCollection(tableModel.Members.GetMembersOfType(DbObjectType.Statistic), docModel), PresentationType.Model, true, SqlDocumenterSR.PropertyNameStatistics));

			docModel.AddMember(new IncludableProperty("SpatialIndexes", indexBuilder.BuildSpatialIndexDocs(tableModel.Members.GetMembersOfType(DbObjectType.Index), docModel), PresentationType.Model, true, SqlDocumenterSR.PropertyNameSpatialIndexes));

			var dmlTriggerBuilder = new TriggerModelBuilder();
			// Triggers come from the table's Triggers collection, not from
			// Members.GetMembersOfType like the other child lists.
			docModel.AddMember(new IncludableProperty("DmlTriggers", dmlTriggerBuilder.BuildTriggers(tableModel.Triggers, docModel), PresentationType.Model, true, SqlDocumenterSR.PropertyNameTriggers));

			var checkConstraintBuilder = new CheckConstraintModelBuilder();
			docModel.AddMember(new IncludableProperty("CheckConstraints", checkConstraintBuilder.BuildCheckConstraintDocs(tableModel.Members.GetMembersOfType(DbObjectType.CheckConstraint), docModel), PresentationType.Model, true, SqlDocumenterSR.PropertyNameCheckConstraints));

			var foreignKeyBuilder = new ForeignKeyBuilder();
			docModel.AddMember(new IncludableProperty("ForeignKeys", foreignKeyBuilder.BuildReferencedKeys(tableModel.Members.GetMembersOfType(DbObjectType.ForeignKey), docModel), PresentationType.Model, true, SqlDocumenterSR.PropertyNameForeignKeys));

			// Permissions receive the same object two Parent levels up that decided Description
			// visibility.
			ModelHelpers.AddPermissions(tableModel, tableModel.Parent.Object.Parent.Object, docModel);
			ModelHelpers.AddExtendedProperties(tableModel, docModel);

			// The script member is added last, using the container and connection support carried
			// by the context together with the cached text source.
			ModelBuilderUtils.AddSqlScriptProperty(context.Container, context.ConnectionSupport, textCache, model, docModel);

			return docModel;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetPartitionProperties(DocModel docModel, SqlTableModel sqlTableModel)
		{
			// IsPartitioned is a bool and depends only on PartitionColumn, not on PartitionScheme.
			docModel.AddProperty(new IncludableProperty("IsPartitioned", sqlTableModel.PartitionColumn != null, PresentationType.Text, SqlDocumenterSR.PropertyNameIsPartitioned));
			docModel.AddProperty(new IncludableProperty("PartitionedColumn", sqlTableModel.PartitionColumn == null ? String.Empty : sqlTableModel.PartitionColumn.Name, PresentationType.Text, SqlDocumenterSR.PropertyNamePartitionedColumn));
			docModel.AddProperty(new IncludableProperty("PartitionScheme", sqlTableModel.PartitionScheme == null ? String.Empty : sqlTableModel.PartitionScheme.Name, PresentationType.Text, SqlDocumenterSR.PropertyNamePartitionScheme));

			// Joins the names of the partition scheme's FileGroup references with ", ". For
			// example, references FG1 (FileGroup), F (another type) and FG2 (FileGroup) give "FG1,
			// FG2". With no scheme the text stays empty. The StringBuilder itself, not a string,
			// becomes the property value.
			var fileGroups = new StringBuilder();
			if (sqlTableModel.PartitionScheme != null)
			{
				foreach (var objectReference in sqlTableModel.PartitionScheme.Object.References)
				{
					if (objectReference.Type == DbObjectType.FileGroup)
					{
						if (fileGroups.Length != 0)
							fileGroups.Append(", ");
						fileGroups.Append(objectReference.Name);
					}
				}
			}
			docModel.AddProperty(new IncludableProperty("FileGroups", fileGroups, PresentationType.Text, SqlDocumenterSR.PropertyNameFileGroups));

			string filestreamPartitionScheme = sqlTableModel.PartitionScheme == null || sqlTableModel.FileStreamGroup == null ? String.Empty : sqlTableModel.FileStreamGroup.Name;
			docModel.AddProperty(new IncludableProperty("FilestreamPartitionScheme", filestreamPartitionScheme, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamPartitionScheme));
			string filestreamFileGroup = sqlTableModel.PartitionScheme == null || sqlTableModel.FileGroup == null? String.Empty : sqlTableModel.FileGroup.Name;
			docModel.AddProperty(new IncludableProperty("FilestreamFileGroups", filestreamFileGroup, PresentationType.Text, SqlDocumenterSR.PropertyNameFilestreamFileGroups));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetIndexProperties(DocModel docModel, SqlTableModel tableModel)
		{
			// Accumulators for the single pass over the indexes: the clustered flag is OR-ed, so
			// one clustered relational index is enough to set it.
			bool hasClusteredIndex = false;
			string fulltextIndexName = String.Empty;
			IDbObjectReference fullText = null;

			foreach (var index in tableModel.Indexes)
			{
				// An index can match the full-text type, the relational type, or neither; indexes
				// of any other kind add nothing.
				SqlFullTextIndexModel fullTextIndex = index as SqlFullTextIndexModel;
				if (fullTextIndex != null)
				{
					// With several full-text indexes, each one overwrites these two values, so the
					// last one in the enumeration wins. The catalog reference may be null if none
					// has type FulltextCatalog.
					fullText = fullTextIndex.References.FirstOrDefault(r => r.Type == DbObjectType.FulltextCatalog);
					// The full-text name comes from the first reference of type Index on the
					// full-text index, not from the full-text model's own name.
					fulltextIndexName = fullTextIndex.References.FirstOrDefault(r => r.Type == DbObjectType.Index).Name;
				}

				SqlRelationalIndexModel relationalIndex = index as SqlRelationalIndexModel;
				if (relationalIndex != null)
				{
					hasClusteredIndex |= relationalIndex.IsClustered;
				}
			}

			// hasClusteredIndex is inverted here, so Heap is true exactly when no clustered index was found.
			docModel.AddProperty(new IncludableProperty("Heap", !hasClusteredIndex, PresentationType.Text, SqlDocumenterSR.PropertyNameHeap));
			// The raw catalog reference, or null, is stored here; BuildDependencies later replaces
			// it with a doc model, a name or an empty string.
			docModel.AddProperty(new IncludableProperty("FullTextCatalog", fullText, PresentationType.Text, SqlDocumenterSR.PropertyNameFullTextCatalog));
			docModel.AddProperty(new IncludableProperty("FullText", fulltextIndexName, PresentationType.Text, SqlDocumenterSR.PropertyNameFullText));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void BuildDependencies(IDocModel doc, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			// Each column doc resolves its own dependencies first; the Columns value must be a
			// sequence of doc models, as the detailed Build produces.
			var columnModelBuilder = new ColumnModelBuilder();
			foreach (IDocModel column in (IEnumerable<IDocModel>)doc.GetMember("Columns").Value)
				columnModelBuilder.BuildDependencies(column, docCollections);

			IProperty fullText = doc.GetProperty("FullTextCatalog");
			// Three outcomes. With no reference, the value becomes an empty string. When a
			// FulltextCatalog doc has exactly the same name (string.Equals, ordinal and
			// case-sensitive), that doc becomes the value. Otherwise the name is used: a reference
			// named Cat1 with no doc named Cat1 leaves "Cat1". The docCollections indexer throws
			// KeyNotFoundException if the FulltextCatalog key is missing while a reference exists.
			if (fullText.Value != null)
			{
				IDbObjectReference fullTextCatalogRef = (IDbObjectReference)fullText.Value;

				fullText.Value = docCollections[DbObjectType.FulltextCatalog].FirstOrDefault(
					f => string.Equals(f.Name, fullTextCatalogRef.Name));
				if (fullText.Value == null)
				{
					fullText.Value = fullTextCatalogRef.Name;
				}
			}
			else
			{
				fullText.Value = string.Empty;
			}

			IProperty property = doc.GetProperty("PartitionScheme");

			// The value is always a string from SetPartitionProperties, and it is empty when
			// the table has no partition scheme. Empty leaves the property unchanged.
			string partitionScheme = (string)property.Value;
			if (!string.IsNullOrEmpty(partitionScheme))
			{
				// Resolved like the catalog: an exact-name PartitionScheme doc replaces the
				// string, or the name stays when none matches. The PartitionScheme key is needed
				// only for a non-empty name.
				property.Value = docCollections[DbObjectType.PartitionScheme].FirstOrDefault(
					s => string.Equals(s.Name, partitionScheme));
				if (property.Value == null)
				{
					property.Value = partitionScheme;
				}
			}

			// Permission references are resolved last through the shared helper, against the same
			// collections.
			ModelHelpers.ResolvePermissionDependencies(doc, docCollections);
		}
	}
}
