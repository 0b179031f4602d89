/*
 * Reads extended properties of service queues through the shared extended-property reader, then
 * sets each queue's schema as the parent of the property's parent. The query returns schema_name
 * alongside the common columns, and Read uses it after the base has filled the model.
 */
using System.Collections.Generic;
using System.Text;
using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;

namespace QueuePropertyQueries
{
	internal class QueuePropertiesQuery : SqlServerExtendedPropertyReader
	{
		/// <summary>
		/// The INNER JOIN to sys.schemas drops rows where the queue join found nothing, since
		/// q.schema_id is then NULL. So every row that reaches Read has a schema_name.
		/// </summary>
		public QueuePropertiesQuery()
            : base(DbObjectType.Queue,
		@"SELECT
  p.class,
  p.name,
  s.name as schema_name,
  q.name as parent,
  p.value as property_value,
  case when SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'numeric' OR SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'decimal' then CAST(p.value AS nvarchar(42)) else null end as string_value,
  q.object_id,
  p.minor_id,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') as basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') as [precision],
  SQL_VARIANT_PROPERTY(p.value, 'Scale') as scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') as collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') as maxlength,
  CASE WHEN SQL_VARIANT_PROPERTY(p.value, 'Collation') IS NULL THEN NULL ELSE DATABASEPROPERTYEX(DB_NAME(), 'Collation') END as dbcollation
FROM
  sys.extended_properties AS p WITH(NOLOCK)
LEFT JOIN sys.service_queues AS q WITH(NOLOCK)
  ON p.major_id = q.object_id
INNER JOIN sys.schemas AS s
  ON s.schema_id = q.schema_id
WHERE
  p.class = 1 AND
  p.minor_id = 0 AND
  object_id IS NOT NULL
ORDER BY
  q.object_id,
  p.name")
		{
		}

		protected override void Read(IDataReader reader, SqlExtendedPropertyModel model)
		{
			base.Read(reader, model);
			// This relies on model.Parent being set by the time base.Read returns.
			model.Parent.Parent = GetDbObject(reader.GetString(reader.GetOrdinal("schema_name")), DbObjectType.Schema, null);
		}
	}
}
