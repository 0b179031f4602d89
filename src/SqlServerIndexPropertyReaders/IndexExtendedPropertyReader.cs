/*
 * Reads SQL Server extended properties that belong to indexes and links each one to its index. The
 * query keeps only class 7 rows of sys.extended_properties with a positive minor_id and joins them
 * to sys.objects and sys.indexes to get the schema, owning object and index names. Read turns one
 * result row into a property model through ReadCommon, points its parent at the index and
 * registers it with AddRef.
 */
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using ParentTypeLookup;

namespace SqlServerIndexPropertyReaders
{
    class IndexExtendedPropertyReader : ParentTypeLookupBase
    {
        public IndexExtendedPropertyReader(string caption, params DbObjectType[] parentTypes) :
            base (caption, parentTypes) { }

        /// <summary>
        /// Each parent type passed to the base combines an owner kind (table, view, user table type
        /// or table-valued function) with Index by bitwise OR.
        /// </summary>
        public IndexExtendedPropertyReader() :
            base ("Index Extended Properties", DbObjectType.Table | DbObjectType.Index,
                DbObjectType.View | DbObjectType.Index,
                DbObjectType.UserTableType | DbObjectType.Index,
                DbObjectType.TableValuedFunction | DbObjectType.Index)
        { }

        public override string GetQuery(string safeDb)
        {
            // Rows come sorted by schema, owning object, index and property name, so the
            // properties of one index arrive together.
            return @"SELECT
  SCHEMA_NAME(o.schema_id) AS schema_name,
  o.name AS object_name,
  i.name AS index_name,
  o.type,
  p.name, 
  p.class,
  p.value AS property_value,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') AS basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') AS precision,
  SQL_VARIANT_PROPERTY(p.value, 'Scale') AS scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') AS collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') AS maxlength
FROM sys.extended_properties AS p WITH(NOLOCK)
JOIN sys.objects AS o WITH(NOLOCK) ON p.major_id = o.object_id
JOIN sys.indexes AS i WITH(NOLOCK) ON p.major_id = i.object_id AND p.minor_id = i.index_id
WHERE p.class = 7 AND p.minor_id > 0
ORDER BY
  schema_name,
  object_name,
  index_name,
  p.name";
        }

        public override void Read(System.Data.IDataReader reader)
        {
            SqlExtendedPropertyModel ep = ReadCommon(reader);
            string schema = reader.GetString(reader.GetOrdinal("schema_name"));
            string ownerName = reader.GetString(reader.GetOrdinal("object_name"));
            string indexName = reader.GetString(reader.GetOrdinal("index_name"));
            string ownerType = reader.GetString(reader.GetOrdinal("type"));

            // The parent is a child name made of schema, owning object and index name, typed as
            // Index.
            ep.Parent = CreateChildName(schema, ownerName, indexName, DbObjectType.Index, null);
            AddRef(ep, null);
        }
    }
}
