/*
 * Loads user-defined CLR types from the SQL Server 2005+ catalog views and turns them into
 * SqlClrTypeModel objects. GetQuery returns one row per user-defined assembly type, sorted by
 * schema and name. Each row is joined to the type's schema, assembly and owner, and to any rule or
 * default bound to it. Read turns each row into a model, stores its nullability and length, adds
 * references to the bound rule and default, and attaches the model to its schema.
 */
using System;
using System.Data;
using System.Linq;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using ModelResolution;
using SchemaScopedReport;

namespace SqlServer.ClrDataTypes
{
	internal class ClrDataTypesReader : MetadataLoaderBase
	{
		/// <summary>
		/// Read uses these keys to store the nullable flag and the type length in the model's
		/// property bag.
		/// </summary>
		private const byte IsNullablePropertyIndex = 129;
		private const byte LengthPropertyIndex = 130;

		public ClrDataTypesReader() : base("Clr Data Types")
		{
		}

		public override string GetQuery(string schemaName)
		{
			if (IsServer2005OrGreater())
			{
				// For nchar and nvarchar, max_length is in bytes, so it is halved to give
				// characters: 200 becomes 100. A max_length of -1 (max) is kept as -1. The LEFT
				// JOINs keep types that have no rule, default or owner, and those names come back
				// NULL.
				return @"SELECT
  at.name AS name,
  at.user_type_id,
  s.name AS schema_name,
  at.assembly_class AS class,
  a.name AS assembly,
  p.name AS principal_name,
  at.is_user_defined,
  at.is_nullable,
  CAST(CASE WHEN TYPE_NAME(at.system_type_id) IN ('nchar', 'nvarchar') AND at.max_length <> -1 THEN at.max_length/2 ELSE at.max_length END AS int) AS type_length,
  defaults.name as default_name,
  SCHEMA_NAME(defaults.schema_id) as default_schema,
  r.name as rule_name,
  SCHEMA_NAME(r.schema_id) as rule_schema
FROM
  sys.assembly_types at WITH(NOLOCK)
INNER JOIN
  sys.schemas s WITH(NOLOCK)
  ON at.schema_id = s.schema_id
INNER JOIN
  sys.assemblies AS a WITH(NOLOCK)
  ON at.assembly_id = a.assembly_id
LEFT JOIN sys.objects AS r WITH(NOLOCK)
    ON r.object_id = at.rule_object_id
LEFT JOIN sys.objects AS defaults WITH(NOLOCK)
    ON at.default_object_id = defaults.object_id
LEFT JOIN
  sys.database_principals p WITH(NOLOCK)
  ON p.principal_id = at.principal_id
WHERE
  at.is_user_defined = 1
ORDER BY
  schema_name,
  name";
			}

			// sys.assembly_types exists only from SQL Server 2005 on, so older servers have no
			// query.
			throw new NotSupportedException();
		}

		public override void Read(IDataReader reader)
		{
			// The class column holds a dotted class path, and splitting on '.' yields its parts:
			// 'Ns.Sub.Point' becomes three entries.
			var model = new SqlClrTypeModel(new ObjectModelName(Context.NameConverter), GetModelInfo())
			{
				Name = reader.GetString(reader.GetOrdinal("name")),
				EntityName = reader.GetString(reader.GetOrdinal("class")).Split('.').ToList(),
				Assembly = GetReference(reader.GetString(reader.GetOrdinal("assembly")), DbObjectType.Assembly, null)
			};
			model.Properties.SetProperty(IsNullablePropertyIndex, reader.GetBoolean(reader.GetOrdinal("is_nullable")));
			// The length is read as a nullable int, with null as the fallback when the column is
			// DBNull.
			model.Properties.SetProperty(LengthPropertyIndex, ModelResolver.SafeGetValue<int?>(reader, "type_length", null));
			var ruleName = ModelResolver.SafeGetValue<string>(reader, "rule_name", null);
			var ruleSchema = ModelResolver.SafeGetValue<string>(reader, "rule_schema", null);
			var defaultName = ModelResolver.SafeGetValue<string>(reader, "default_name", null);
			var defaultSchema = ModelResolver.SafeGetValue<string>(reader, "default_schema", null);

			// The rule and default columns come from LEFT JOINs and are NULL when nothing is
			// bound, so a reference is added only for a non-empty name.
			if (!string.IsNullOrEmpty(ruleName))
			{
				model.AddReference(GetShortReference(ruleSchema, ruleName, DbObjectType.Rule, "Rule"));
			}
			if (!string.IsNullOrEmpty(defaultName))
			{
				model.AddReference(GetShortReference(defaultSchema, defaultName, DbObjectType.Default, "DefaultObject"));
			}

			AttachToSchema(model, reader.GetString(reader.GetOrdinal("schema_name")), null);
		}
	}
}
