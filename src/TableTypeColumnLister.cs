/*
 * Lists the columns of user-defined table types for the shared column reader, with one row per
 * column. Each row carries its type, length, nullability, identity, computed, default, rule, XML
 * schema and uniqueness data. The query exists only when key compression is supported; otherwise
 * GetQuery throws.
 */
using System;
using Devart.SytaTor;
using SqlServer.Columns;

internal class TableTypeColumnLister : ColumnsReader
{
  public TableTypeColumnLister()
    : base(DbObjectType.UserTableType)
  {
  }

  public override string GetQuery(string schemaName)
  {
    // Without key compression support no query exists, and the method falls through to the
    // NotSupportedException at the end.
    if (IsKeyCompressionSupported())
    {
      // type_length halves max_length for nchar and nvarchar, which store two bytes per character:
      // nvarchar(50) has max_length 100 and yields 50, while nvarchar(max) keeps -1.
      // is_bound_default is 1 only when the column has no default constraint but does have a
      // default object with parent_object_id 0. is_unique and is_primary_key take MAX over unique,
      // non-hypothetical indexes that contain the column, and are 0 when there are none. sysname
      // is reported as user-defined, and type_name falls back to the user type name when TYPE_NAME
      // returns null.
      return
@"SELECT
    schemas.name AS schema_name
  , o.name AS object_name
  , c.name AS column_name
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
  , c.collation_name AS collation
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
  , i.last_value AS current_identity_seed
  , c.is_computed
  , com.is_persisted
  , com.definition AS computed_text
  , ISNULL(ix.is_unique, 0) AS is_unique
  , ISNULL(ix.is_primary_key, 0) AS is_primary_key
  , c.is_sparse
  , c.is_column_set AS is_xml_column_set
FROM sys.columns c WITH (NOLOCK)
  INNER JOIN sys.table_types o WITH (NOLOCK) ON o.type_table_object_id = c.object_id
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
      , MAX(CAST(i.is_unique AS int)) AS is_unique
      , MAX(CAST(i.is_primary_key AS int)) AS is_primary_key
    FROM (SELECT * FROM sys.indexes WITH (NOLOCK) WHERE is_unique = 1 AND index_id > 0 AND is_hypothetical = 0) i
      INNER JOIN sys.index_columns ic WITH (NOLOCK) ON i.object_id = ic.object_id AND i.index_id = ic.index_id
    GROUP BY ic.object_id, ic.column_id
  ) ix ON ix.object_id = c.object_id AND ix.column_id = c.column_id
ORDER BY schemas.name, o.name, c.column_id";
    }

    // Reached whenever key compression is not supported.
    throw new NotSupportedException();
  }
}
