using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using ServerObjectLookup;
using DbObjectReaders;
using ModelResolution;

namespace SqlServer.Columns
{
	internal class ColumnsReader : ServerObjectLookupBase
	{
		public ColumnsReader(DbObjectType typeMask) : base(typeMask, @"Columns of " + typeMask)
		{
		}

		public override string GetQuery(string schemaName)
		{
			var query = @"SELECT
  stbl.name AS schema_name,
  o.name AS object_name,
  result_objects.name AS column_name,
  result_objects.xprec AS type_precision,
  result_objects.scale AS type_scale,
  CAST(CASE WHEN baset.name IN ('char', 'varchar', 'binary', 'varbinary', 'nchar', 'nvarchar') THEN result_objects.prec ELSE result_objects.length END AS int) AS type_length,
  result_objects.isnullable AS is_nullable,
  result_objects.collation,
  CAST(result_objects.colstat & 2 AS bit) AS is_rowguidcol,
  CAST(result_objects.colstat & 8 AS bit) AS is_not_for_replication,
  CAST(result_objects.status & 128 AS bit) AS is_identity,
  COALESCE(baset.name, utypes.name) AS type_name,
  utypes.name AS user_type,
  s.name AS type_schema_name,
  CAST((CASE WHEN utypes.xusertype > 256 OR utypes.name = 'sysname' THEN 1 ELSE 0 END) AS bit) AS is_user_defined,
  result_objects.domain AS rule_object_id,
  rules.name AS rule_name,
  rule_schema.name AS rule_schema_name,
  CASE COLUMNPROPERTY(result_objects.id, result_objects.name, 'IsIdentity') WHEN 1 THEN IDENT_SEED(QUOTENAME(stbl.name) + '.' + QUOTENAME(o.name)) ELSE 0 END AS identity_seed,
  CASE COLUMNPROPERTY(result_objects.id, result_objects.name, 'IsIdentity') WHEN 1 THEN IDENT_INCR(QUOTENAME(stbl.name) + '.' + QUOTENAME(o.name)) ELSE 0 END AS identity_increment,
  result_objects.iscomputed AS is_computed,
  com.text AS computed_text,
  CASE WHEN indexes.is_unique = 0 OR indexes.is_unique IS NULL THEN 0 ELSE 1 END is_unique,
  CASE WHEN indexes.is_primary_key = 0 OR indexes.is_primary_key IS NULL THEN 0 ELSE 1 END is_primary_key
FROM dbo.syscolumns AS result_objects WITH(NOLOCK)
  INNER JOIN dbo.sysobjects AS o WITH(NOLOCK)
    ON o.id = result_objects.id
  INNER JOIN dbo.sysusers AS stbl WITH(NOLOCK)
    ON stbl.uid = o.uid
  LEFT JOIN dbo.sysobjects AS rules WITH (NOLOCK)
    ON rules.id = result_objects.domain
  LEFT JOIN dbo.sysusers AS rule_schema WITH (NOLOCK)
    ON rules.uid = rule_schema.uid
  LEFT OUTER JOIN dbo.systypes AS utypes WITH(NOLOCK)
    ON utypes.xusertype = result_objects.xusertype 
  LEFT OUTER JOIN dbo.systypes AS baset WITH(NOLOCK)
    ON baset.xusertype = result_objects.xtype AND baset.xusertype = baset.xtype
  LEFT OUTER JOIN dbo.syscomments AS com WITH(NOLOCK)
    ON com.id = result_objects.id AND com.number = result_objects.colid
  INNER JOIN dbo.sysusers AS s WITH(NOLOCK)
    ON utypes.uid = s.uid
  LEFT JOIN (
    SELECT i.id, ik.colid,
      COUNT(CASE WHEN i.status & 2 > 0 OR i.status & 4096 > 0 THEN 1 ELSE NULL END) is_unique,
      COUNT(CASE WHEN status & 2048 > 0 THEN 1 ELSE NULL END) is_primary_key
    FROM (SELECT * FROM dbo.sysindexes WITH(NOLOCK) WHERE status & 2 > 0 OR status & 2048 > 0 OR status & 4096 > 0) i
    JOIN dbo.sysindexkeys ik WITH(NOLOCK) ON ik.id = i.id AND ik.indid = i.indid
    GROUP BY i.id, ik.colid
  ) indexes
    ON indexes.id = result_objects.id AND indexes.colid = result_objects.colid
WHERE RTRIM(o.type) IN ({0}) AND OBJECTPROPERTY(result_objects.id, N'IsMSShipped') = 0
ORDER BY stbl.name, o.name, result_objects.colid";

			if (IsServer2005OrGreater())
			{
				query = ParseOption(@"SELECT
    schemas.name AS schema_name
  , o.name AS object_name
  , c.name AS column_name
  , c.collation_name AS collation
  , c.precision AS type_precision
  , c.scale AS type_scale
  , CAST(CASE WHEN TYPE_NAME(c.system_type_id) IN ('nchar', 'nvarchar') AND c.max_length != -1 THEN c.max_length / 2 ELSE c.max_length END AS int) AS type_length
  , x.name AS xml_schema_collection
  , SCHEMA_NAME(x.schema_id) AS xml_schema_collection_schema
  , c.is_xml_document
  , c.is_filestream
  , c.is_nullable
  , c.is_rowguidcol
  , ISNULL(i.is_not_for_replication, 0) AS is_not_for_replication
  , c.is_identity
  , ISNULL(TYPE_NAME(c.system_type_id), t.name) AS type_name
  , t.name AS user_type
  , s.name AS type_schema_name
  , CASE WHEN t.name = 'sysname' THEN 1 ELSE t.is_user_defined END AS is_user_defined
  , r.name AS rule_name
  , SCHEMA_NAME(r.schema_id) AS rule_schema_name
  , CASE WHEN dc.name IS NULL AND defaults.name IS NOT NULL THEN 1 ELSE 0 END AS is_bound_default
  , COALESCE(dc.name, defaults.name) AS default_name
  , SCHEMA_NAME(defaults.schema_id) AS default_schema_name
  , i.seed_value AS identity_seed
  , i.increment_value AS identity_increment
  , c.is_computed
  , com.is_persisted
  , com.definition AS computed_text
  , ISNULL(ix.is_primary_key, 0) AS is_primary_key
#if(is_2008)#
  , c.is_sparse
  , c.is_column_set AS is_xml_column_set
#endif#
FROM sys.columns c WITH (NOLOCK)
  INNER JOIN sys.objects o WITH (NOLOCK) ON o.object_id = c.object_id
  INNER JOIN sys.schemas schemas WITH (NOLOCK) ON o.schema_id = schemas.schema_id
  LEFT JOIN sys.types t WITH (NOLOCK) ON c.user_type_id = t.user_type_id
  LEFT JOIN sys.xml_schema_collections x WITH (NOLOCK) ON c.xml_collection_id = x.xml_collection_id
  LEFT JOIN sys.objects r WITH (NOLOCK) ON r.object_id = c.rule_object_id
  LEFT JOIN sys.default_constraints dc WITH (NOLOCK) ON c.default_object_id = dc.object_id AND c.column_id = dc.parent_column_id
  LEFT JOIN sys.objects AS defaults WITH (NOLOCK) ON c.default_object_id = defaults.object_id AND defaults.parent_object_id = 0
  LEFT JOIN sys.computed_columns com WITH (NOLOCK) ON com.column_id = c.column_id AND com.object_id = c.object_id
  LEFT JOIN sys.schemas s WITH (NOLOCK) ON t.schema_id = s.schema_id
  LEFT JOIN sys.identity_columns i WITH (NOLOCK) ON i.object_id = c.object_id AND i.column_id = c.column_id
  LEFT JOIN (
    SELECT
        ic.object_id
      , ic.column_id
      , COUNT(i.is_unique) AS is_unique
      , COUNT(CASE WHEN i.is_primary_key = 1 THEN 1 ELSE NULL END) AS is_primary_key
    FROM (SELECT * FROM sys.indexes WITH (NOLOCK) WHERE is_unique = 1 AND index_id > 0 AND is_hypothetical = 0) i
      INNER JOIN sys.index_columns ic WITH (NOLOCK) ON i.object_id = ic.object_id AND i.index_id = ic.index_id
    GROUP BY ic.object_id, ic.column_id
  ) ix ON ix.object_id = c.object_id AND ix.column_id = c.column_id
WHERE RTRIM(o.type) IN ({0}) AND o.is_ms_shipped = 0
ORDER BY schemas.name, o.name, c.column_id", new KeyValuePair<string, object>[] { GetServerVersionOption() });
			}

			return string.Format(query, DbObjectReader.ConstructTSQLDbTypeList(ParentObjectType));
		}

		public override void Read(IDataReader reader)
		{
			var model = new SqlColumnModel(new ObjectModelName(Context.NameConverter), GetModelInfo());
			var schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
			var parentName = reader.GetString(reader.GetOrdinal("object_name"));
			model.Name = reader.GetString(reader.GetOrdinal("column_name"));
			model.DataType = GetDataType(reader, "user_type", true);
			model.Nullable = reader.GetBoolean(reader.GetOrdinal("is_nullable"));
			model.IsRowguidcol = reader.GetBoolean(reader.GetOrdinal("is_rowguidcol"));
			model.IsIdentity = reader.GetBoolean(reader.GetOrdinal("is_identity"));
			model.IsPrimary = reader.GetBoolean(reader.GetOrdinal("is_primary_key"));
			if (model.IsIdentity)
			{
				model.IdentityIncrement = ModelResolver.SafeGetValue<long?>(reader, "identity_increment", null);
				model.IdentitySeed = ModelResolver.SafeGetValue<long?>(reader, "identity_seed", null);
			}

			var ruleName = reader.GetString(reader.GetOrdinal("rule_name"));
			if (!string.IsNullOrEmpty(ruleName))
			{
				var ruleSchema = reader.GetString(reader.GetOrdinal("rule_schema_name"));
				model.Rule = GetShortReference(ruleSchema, ruleName, DbObjectType.Rule, "Rule");
			}
			
			if (IsServer2005OrGreater())
			{
				model.Collation = reader.GetString(reader.GetOrdinal("collation"));
				var defaultName = reader.GetString(reader.GetOrdinal("default_name"));
				if (!string.IsNullOrEmpty(defaultName))
				{
					if (reader.GetBoolean(reader.GetOrdinal("is_bound_default")))
					{
						var defaultSchema = reader.GetString(reader.GetOrdinal("default_schema_name"));
						model.Default = GetShortReference(defaultSchema, defaultName,
						DbObjectType.Default, null);
					}
					else
					{
						model.DefaultConstraint = GetReference(defaultName, DbObjectType.DefaultConstraint, null);
					}
				}
			}

			model.IsComputed = reader.GetBoolean(reader.GetOrdinal("is_computed"));
			if (model.IsComputed)
			{
				model.ComputeExpression = ModelResolver.SafeGetValue<string>(reader, "computed_text", string.Empty);
			}
			model.NotForReplication = reader.GetBoolean(reader.GetOrdinal("is_not_for_replication"));

			if (IsServer2005OrGreater())
			{
				model.IsFilestream = reader.GetBoolean(reader.GetOrdinal("is_filestream"));
				model.IsPersisted = ModelResolver.SafeGetValue<bool>(reader, "is_persisted", false);
				var typeModel = model.DataType.Object as SqlDataTypeModel;
				if (typeModel != null)
				{
					typeModel.IsXmlDocument = reader.GetBoolean(reader.GetOrdinal("is_xml_document"));
				}
			}
			if (IsServer2008OrGreater())
			{
				model.IsSparse = reader.GetBoolean(reader.GetOrdinal("is_sparse"));
				model.IsColumnSet = reader.GetBoolean(reader.GetOrdinal("is_xml_column_set"));
			}
			AttachToParent(model, schemaName, parentName);
		}

		protected override IDbObjectModel FindModel(string name, string schemaName = null)
		{
			var reference = base.FindModel(name, schemaName);
			if (reference != null && reference.Type == DbObjectType.TableValuedFunction)
			{
				reference =
					((SqlParameterModel) reference.Members.GetMembersOfType(DbObjectType.Parameter)[0]).DataType.Object;
			}
			return reference;
		}
	}
}
