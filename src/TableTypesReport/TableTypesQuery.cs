/*
 * Lists every user-defined table type with its schema, sorted by schema and then name, and makes
 * one table type model per row. GetQuery throws NotSupportedException when IsValidServer fails.
 * Read sets only the name on the model and passes schema_name to AttachToSchema.
 */
using System.Data;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using SchemaScopedReport;

namespace TableTypesReport
{
	internal class TableTypesQuery : MetadataLoaderBase
	{
		#region Constructor
		public TableTypesQuery()
			: base("Table Types")
		{
		}
		#endregion

		#region MetadataLoaderBase Members
		public override string GetQuery(string schemaName)
		{
			if (IsValidServer())
			{
				return
					@"SELECT
  t.name AS name,
  s.name AS schema_name
FROM
  sys.table_types AS t WITH(NOLOCK)
INNER JOIN
  sys.schemas AS s WITH(NOLOCK)
  ON t.schema_id = s.schema_id
ORDER BY
  s.name,
  t.name";
			}
			throw new System.NotSupportedException();
		}

		public override void Read(IDataReader reader)
		{
			var model = new SqlTableTypeModel(new ObjectModelName(Context.NameConverter), GetErrorInfo());
		    model.Name = reader.GetString(reader.GetOrdinal("name"));
			AttachToSchema(model, reader.GetString(reader.GetOrdinal("schema_name")), null);
		}
		#endregion
	}
}
