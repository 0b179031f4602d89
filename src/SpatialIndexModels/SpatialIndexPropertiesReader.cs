/*
 * Fills tessellation settings into spatial index models that are already loaded for the owner
 * type, rather than creating new models. BeforeFetch fetches the owner's index collection. Each
 * row is then matched by schema, table and index name through FindObjectModel, whose _position
 * cursor carries over between rows. Rows with no matching SqlSpatialIndexModel are skipped.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DbObjectReaders;
using ModelResolution;

namespace SpatialIndexModels
{
	class SpatialIndexPropertiesReader : DbObjectReader
	{
		/// <summary>
		/// Search position into _colls, kept across Read calls; BeforeFetch does not reset it.
		/// </summary>
		private int _position;
		private readonly DbObjectType _ownerType;

		private IDescribeModelCollection _colls;
		public SpatialIndexPropertiesReader(DbObjectType ownerType)
			: base("Spatial Index Properties")
		{
			_ownerType = ownerType;
		}

		public override void BeforeFetch()
		{
			base.BeforeFetch();

			// The collection key combines the owner type with Index, so a reader built for one
			// owner type only sees that owner's indexes.
			_colls = Context.GetCollection(this, _ownerType | DbObjectType.Index);
		}

		public override string GetQuery(string options)
		{
			// The ORDER BY matches the order FindObjectModel walks the collection with _position, so
			// changing one means changing the other.
			return @"SELECT
    s.name AS schema_name
  , t.name AS parent_name
  , si.name
  , si.tessellation_scheme
  , CAST(COALESCE(sit.bounding_box_xmax,0) AS float(53)) AS boundingbox_xmax
  , CAST(COALESCE(sit.bounding_box_xmin,0) AS float(53)) AS boundingbox_xmin
  , CAST(COALESCE(sit.bounding_box_ymax,0) AS float(53)) AS boundingbox_ymax
  , CAST(COALESCE(sit.bounding_box_ymin,0) AS float(53)) AS boundingbox_ymin
  , sit.level_1_grid_desc AS grid_level1
  , sit.level_2_grid_desc AS grid_level2
  , sit.level_3_grid_desc AS grid_level3
  , sit.level_4_grid_desc AS grid_level4
  , sit.cells_per_object
FROM sys.spatial_indexes AS si WITH (NOLOCK)
JOIN sys.spatial_index_tessellations AS sit WITH (NOLOCK) ON si.object_id = sit.object_id AND si.index_id = sit.index_id
JOIN sys.tables AS t WITH (NOLOCK) ON si.object_id = t.object_id
JOIN sys.schemas s WITH(NOLOCK) ON t.schema_id = s.schema_id
ORDER BY
  schema_name, parent_name, si.name";
		}


		public override void Read(IDataReader rdr)
		{
			var schemaName = rdr.GetString(rdr.GetOrdinal("schema_name"));
			var tableName = rdr.GetString(rdr.GetOrdinal("parent_name"));
			var indexName = rdr.GetString(rdr.GetOrdinal("name"));

			SqlSpatialIndexModel index = ModelResolver.FindObjectModel(_colls, schemaName, tableName, indexName, ref _position) as SqlSpatialIndexModel;

			if (index != null)
			{
				index.TesselationScheme = rdr.GetString(rdr.GetOrdinal("tessellation_scheme"));
				// The query already COALESCEs each bounding value to 0, and 0 is also passed as
				// the default here.
				index.XMax = ModelResolver.Get<double>(rdr, "boundingbox_xmax", 0d);
				index.XMin = ModelResolver.Get<double>(rdr, "boundingbox_xmin", 0d);
				index.YMax = ModelResolver.Get<double>(rdr, "boundingbox_ymax", 0d);
				index.YMin = ModelResolver.Get<double>(rdr, "boundingbox_ymin", 0d);

				var grid1 = rdr.GetString(rdr.GetOrdinal("grid_level1"));

				// A null or empty level 1 grid clears the whole grid. Otherwise all four levels
				// are written, reusing any existing dictionary, so earlier entries are overwritten
				// key by key.
				if (string.IsNullOrEmpty(grid1))
					index.TesselationGrid = null;
				else
				{
					if (index.TesselationGrid == null)
						index.TesselationGrid = new Dictionary<string, string>(4);
					index.TesselationGrid["LEVEL_1"] = grid1;
					index.TesselationGrid["LEVEL_2"] = rdr.GetString(rdr.GetOrdinal("grid_level2"));
					index.TesselationGrid["LEVEL_3"] = rdr.GetString(rdr.GetOrdinal("grid_level3"));
					index.TesselationGrid["LEVEL_4"] = rdr.GetString(rdr.GetOrdinal("grid_level4"));
				}
				index.CellsPerObject = rdr.GetInt32(rdr.GetOrdinal("cells_per_object"));
			}
		}

	}
}
