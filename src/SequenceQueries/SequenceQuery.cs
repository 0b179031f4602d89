/*
 * Loads sequence definitions into SqlSequenceModel objects, one per row, and attaches each to its
 * schema. GetQuery returns a query only when the server is SQL Server 2012 or later, and throws
 * NotSupportedException otherwise. Read maps the bounds, step, cycling and cache settings,
 * resolves the owner and data type, and attaches the finished model last.
 */
using System;
using System.Text;
using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.Interfaces;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;

using Devart.SytaTor.Data.SqlServer;
using Devart.SytaTor.Common.SqlServer;
using ModelResolution;
using SchemaScopedReport;


namespace SequenceQueries
{
	internal class SequenceQuery : MetadataLoaderBase
	{
		public SequenceQuery() : base("Sequences") { }

		public override string GetQuery(string specialOption)
		{
			if (IsSqlServer2012OrLater())
			{
				return @"SELECT
  sq.name,
  schemas.name AS schema_name,
  p.name as owner,
  sq.start_value,
  sq.increment,
  sq.minimum_value,
  sq.maximum_value,
  sq.is_cycling,
  sq.is_cached,
  sq.cache_size,
  sq.current_value,
  tSchemas.name as type_schema_name,
  types.name as type_name,
  types.scale as type_scale,
  types.is_user_defined,
  types.max_length as type_length,
  sq.precision as type_precision
FROM 
  sys.sequences AS sq WITH (NOLOCK)
INNER JOIN sys.schemas AS schemas WITH (NOLOCK) ON schemas.schema_id = sq.schema_id
INNER JOIN sys.types AS types WITH (NOLOCK) ON types.user_type_id = sq.user_type_id
INNER JOIN sys.schemas AS tSchemas WITH (NOLOCK) ON tSchemas.schema_id = types.schema_id
LEFT JOIN sys.database_principals p WITH(NOLOCK) ON p.principal_id = sq.principal_id
ORDER BY schemas.name, sq.name";
			}

			// Every older server reaches this throw, so callers get no query at all for them.
			throw new NotSupportedException();
		}

		public override void Read(IDataReader reader)
		{
			SqlSequenceModel model = new SqlSequenceModel(new ObjectModelName(Context.NameConverter), GetLocation());
			model.Name = reader.GetString(reader.GetOrdinal("name"));

			model.MinValue = reader.GetDecimal(reader.GetOrdinal("minimum_value"));
			model.MaxValue = reader.GetDecimal(reader.GetOrdinal("maximum_value"));
			model.StartWith = reader.GetDecimal(reader.GetOrdinal("start_value"));
			model.IncrementBy = reader.GetDecimal(reader.GetOrdinal("increment"));
			model.IsCycle = reader.GetBoolean(reader.GetOrdinal("is_cycling"));
			model.IsCached = reader.GetBoolean(reader.GetOrdinal("is_cached"));
			// cache_size is read through ModelResolver.GetValue with null as its default. The
			// columns above are read directly and expect a value.
			model.Cache = ModelResolver.GetValue<int?>(reader, "cache_size", default(int?));

			// The owner is resolved by name against users and both role kinds. It stays unset if
			// the LEFT JOIN left owner NULL.
			if (!reader.IsDBNull(reader.GetOrdinal("owner")))
				model.Owner = GetDbObject(reader.GetString(reader.GetOrdinal("owner")), DbObjectType.User | DbObjectType.DatabaseRole | DbObjectType.ApplicationRole, null);
			model.DataType = GetType(reader, "type_name", false);

			// The model is attached only after every field is set. schema_name comes from an INNER
			// JOIN, so it is always present here.
			AttachToSchema(model, reader.GetString(reader.GetOrdinal("schema_name")), null);
		}
	}
}
