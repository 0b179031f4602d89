/*
 * Turns SQL Server index models into documentation nodes placed under a parent node. Build makes
 * one "Index" node holding the name, key markers, column list, uniqueness, index type and
 * description. BuildNonFullTextIndexDocs runs Build over a collection and skips full-text indexes.
 * BuildSpatialIndexDocs makes separate "SpatialIndex" nodes that hold only spatial settings.
 * GetIndexModelKeyInfo works out the primary and clustered markers stored in the Key property, and
 * BuildDependencies leaves index nodes unlinked.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.Model;
using Devart.SytaTor.SqlServer;

using Formatting;

namespace App.Documenter.Index
{
	// IModelBuilder
	internal class IndexDocumentBuilder : IModelBuilder
	{
		/// <summary>
		/// Builds IndexModel in specified Doc Model.
		/// </summary>
		public IDocModel Build(IDbObjectModel modelObject, IDocModel parentDocModel, BuilderContext context)
		{
			// The cast throws InvalidCastException for anything that is not a SqlIndexModel, so
			// callers must pass only index models.
			SqlIndexModel indexModel = (SqlIndexModel)modelObject;
			DocModel docModel = new DocModel("Index");
			docModel.Owner = parentDocModel;

			// The Name property is read back from the new node and cast to Property so that both
			// its Value and Visible can be set.
			Property nameProperty = (Property)docModel.GetProperty("Name");
			nameProperty.Value = indexModel.Name;
			nameProperty.Visible = true; // hack: on children build name should be visible (by default it's invisible)

			// add key
			docModel.InsertProperty(0, new IncludableProperty("Key", GetIndexModelKeyInfo(indexModel),
				PresentationType.MultiLine, SqlDocumenterSR.PropertyNameKey));


			// Column names are joined with ", ", and the separator is added only once text is
			// present, so columns A, B, C give "A, B, C" with no leading comma. An index with no
			// columns gives an empty value.
			StringBuilder sb = new StringBuilder();
			foreach (IDbObjectReference reference in indexModel.Columns)
			{
				if (sb.Length > 0)
					sb.Append(", ");

				sb.Append(reference.Name);
			}
			// The StringBuilder itself is stored as the value, whereas the Grids property further
			// down stores sb.ToString().
			docModel.AddProperty(new IncludableProperty("Columns", sb,
				PresentationType.MultiLine, SqlDocumenterSR.PropertyNameColumns));

			docModel.AddProperty(new IncludableProperty("Unique", indexModel.IsUnique,
				PresentationType.MultiLine, SqlDocumenterSR.PropertyNameUnique));

			// Only spatial indexes get a type label, and every other kind of index gets an empty
			// string.
			string indexType = (indexModel is SqlSpatialIndexModel) ? "spatial" : string.Empty;
			docModel.AddProperty(new IncludableProperty("IndexType", indexType,
				PresentationType.MultiLine, SqlDocumenterSR.PropertyNameType));

			// The description is shown only for a non-system index whose parent node shows its own
			// Description member. parentDocModel must therefore be non-null.
			bool visible = (!indexModel.IsSystem) && parentDocModel.GetMember("Description").Visible;
			docModel.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(indexModel),
				PresentationType.MultiLine, visible, SqlDocumenterSR.PropertyNameExtendedProperties));

			return docModel;
		}

		/// <summary>
		/// Builds index model dependencies in specified Doc Model.
		/// </summary>
		public void BuildDependencies(IDocModel docModel, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{
			// nothing
		}

		/// <summary>
		/// Gets a list of SQL IndexModel members of specified object.
		/// </summary>
		public IncludableList<IDocModel> BuildNonFullTextIndexDocs(IList<IDbObjectModel> indexCollection, IDocModel owner)
		{
			IncludableList<IDocModel> docCollection = new IncludableList<IDocModel>(indexCollection.Count);
			foreach (IDbObjectModel modelMember in indexCollection)
			{
				// skip fulltext index
				if (modelMember is SqlFullTextIndexModel)
					continue;

				// context is passed as null, which is harmless because Build never reads it.
				docCollection.Add(Build(modelMember, owner, null));
			}

			return docCollection;
		}

		/// <summary>
		/// Gets a list of SQL SpatialIndexModel members of specified object.
		/// </summary>
		public IncludableList<DocModel> BuildSpatialIndexDocs(IList<IDbObjectModel> indexCollection, IDocModel owner)
		{
			// The capacity counts every input item, although only the spatial ones are kept.
			IncludableList<DocModel> docCollection = new IncludableList<DocModel>(indexCollection.Count);
			foreach (IDbObjectModel modelMember in indexCollection)
			{
				// Entries that are not spatial indexes are skipped through the as-cast and the
				// null test.
				SqlSpatialIndexModel indexModel = modelMember as SqlSpatialIndexModel;
				if (indexModel == null)
					continue;

				// The node is built here rather than through Build, so spatial nodes carry no Key,
				// Columns, Unique or Description properties.
				DocModel docModel = new DocModel("SpatialIndex");
				docModel.Owner = owner;

				Property nameProperty = (Property)docModel.GetProperty("Name");
				nameProperty.Value = indexModel.Name;
				nameProperty.Visible = true; // hack: on children build name should be visible (by default it's invisible)

				docModel.AddProperty(new IncludableProperty("TessalationScheme", indexModel.TesselationScheme,
					PresentationType.MultiLine, "Tessalation Scheme"));

				// With XMin 0, YMin 0, XMax 100 and YMax 50 this gives "xmin=0, ymin=0, xmax=100,
				// ymax=50". The numbers are formatted with the current culture.
				string boundingBox = string.Format("xmin={0}, ymin={1}, xmax={2}, ymax={3}",
					indexModel.XMin, indexModel.YMin, indexModel.XMax, indexModel.YMax);
				docModel.AddProperty(new IncludableProperty("Bounding Box", boundingBox,
					PresentationType.MultiLine, "Bounding Box"));

				// The Grids property exists only when a grid is present. Pairs ("1","LOW") and
				// ("2","HIGH") give "1=LOW, 2=HIGH".
				if (indexModel.TesselationGrid != null)
				{
					StringBuilder sb = new StringBuilder();
					foreach (KeyValuePair<string, string> levelGridPair in indexModel.TesselationGrid)
					{
						if (sb.Length != 0)
							sb.Append(", ");

						sb.Append(string.Format("{0}={1}", levelGridPair.Key, levelGridPair.Value));
					}
					docModel.AddProperty(new IncludableProperty("Grids", sb.ToString(),
						PresentationType.MultiLine, "Grids"));
				}

				docModel.AddProperty(new IncludableProperty("CellsPerObject", indexModel.CellsPerObject,
					PresentationType.MultiLine, "Cells Per Object"));

				docCollection.Add(docModel);
			}

			return docCollection;
		}

		private KeyModelReference GetIndexModelKeyInfo(IndexModel indexModel)
		{
			// The list holds at most two entries: a primary marker and a clustered marker.
			List<KeyModelInfo> keyInfo = new List<KeyModelInfo>(1);

			SqlRelationalIndexModel relationalIndexModel = indexModel as SqlRelationalIndexModel;
			// A primary key entry is added only for a relational index whose related key resolves
			// to a primary key; a missing RelatedKey or one pointing elsewhere adds nothing.
			if ((relationalIndexModel != null)
				&& (relationalIndexModel.RelatedKey != null)
				&& (relationalIndexModel.RelatedKey.Object is UniqueKeyModel uniqueKey)
				&& uniqueKey.IsPrimary)
			{
				keyInfo.Add(new KeyModelInfo
					{
						ObjectType = "Primary",
						Description = string.Format(SqlDocumenterSR.KeyInfoDescriptionPrimaryKey, relationalIndexModel.RelatedKey.Name),
						KeyMember = "Indexes"
					});
			}

			// This test is independent of the primary-key test, so a clustered primary key index
			// gets both entries, with Primary first.
			SqlColumnstoreIndexModel columnStoreIndexModel = indexModel as SqlColumnstoreIndexModel;
			if (((relationalIndexModel != null) && relationalIndexModel.IsClustered)
				|| ((columnStoreIndexModel != null) && columnStoreIndexModel.IsClustered))
			{
				keyInfo.Add(new KeyModelInfo
					{
						ObjectType = "ClusteredIndex",
						Description = string.Format(SqlDocumenterSR.KeyInfoDescriptionClusterKey, indexModel.Name),
						KeyMember = "Indexes"
					});
			}

			// An index that is neither primary nor clustered gets an empty array.
			return new KeyModelReference(keyInfo.ToArray());
		}
	}
}
