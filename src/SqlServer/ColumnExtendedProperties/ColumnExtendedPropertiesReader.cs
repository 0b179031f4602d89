/*
 * Reads extended properties that sit on columns of tables and views, and hangs each one on its
 * column. The query keeps class-1 properties with minor_id above zero, which are properties on a
 * column rather than on the object itself. It orders them by schema, object, column id and
 * property name. Read builds a descriptor from the row, finds the parent column by schema, object
 * and column name, and adds the descriptor to the collection.
 */
using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DbObjectReaders;

namespace SqlServer.ColumnExtendedProperties
{
	internal class ColumnExtendedPropertiesReader : DbObjectReader
	{
		public ColumnExtendedPropertiesReader() : base("Column Extended Properties")
		{
		}

		public override string GetQuery(string schemaName)
		{
			// The type list fills the IN clause for o.type. RTRIM is needed there because
			// sys.objects.type is char(2), so one-letter codes carry a trailing space.
			var types = ConstructTSQLDbTypeList(DbObjectType.Table | DbObjectType.View);
			return $@"SELECT
  SCHEMA_NAME(o.schema_id) AS schema_name,
  p.class,
  o.name AS object_name,
  c.name AS column_name,
  o.type,
  p.name,
  p.value AS property_value,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') AS basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') AS precision,
  SQL_VARIANT_PROPERTY(p.value, 'Scale') AS scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') AS collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') AS maxlength
FROM sys.extended_properties AS p WITH(NOLOCK)
JOIN sys.objects AS o WITH(NOLOCK) ON p.major_id = o.object_id
JOIN sys.columns AS c WITH(NOLOCK) ON o.object_id = c.object_id AND p.minor_id = c.column_id
WHERE
  p.class = 1 AND
  p.minor_id > 0 AND
  RTRIM(o.type) IN ({types}) 
ORDER BY
  schema_name,
  object_name,
  p.minor_id,
  p.name";
		}

		public override void Read(IDataReader reader)
		{
			var desc = GetExtendedPropertyDescriptor(reader);
			var schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
			var parentName = reader.GetString(reader.GetOrdinal("object_name"));
			var columnName = reader.GetString(reader.GetOrdinal("column_name"));
			ConvertToDbObjectType(reader.GetString(reader.GetOrdinal("type")), true);
			desc.Parent = GetParent(schemaName, parentName, columnName, DbObjectType.Column, null);
			AddToCollection(desc, null);
		}
	}
}
