/*
 * Reads extended properties of event notifications through the shared extended-property reader,
 * then links each notification to the queue it belongs to. The query joins each property to its
 * notification, and through parent_id to a service queue. Read lets the base fill the model from
 * the common columns. When a queue was found, it then sets that queue as the parent of the
 * property's parent.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;

namespace EventNotificationPropertyQueries
{
	internal class EventNotificationPropertiesQuery : SqlServerExtendedPropertyReader
	{
		/// <summary>
		/// The notification join is a LEFT JOIN, but the en.object_id &gt; 0 filter still drops
		/// rows with no matching notification, because a NULL object_id fails the comparison.
		/// </summary>
		public EventNotificationPropertiesQuery() : base(DbObjectType.EventNotification,
		@"SELECT
  en.parent_id,
  p.class,
  en.name as parent,
  SCHEMA_NAME(q.schema_id) as schema_name,
  q.name as queue_name,
  p.name,
  p.value as property_value,
  case when SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'numeric' OR SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'decimal' then CAST(p.value AS nvarchar(42)) else null end as string_value,
  en.object_id,
  p.minor_id,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') as basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') as [precision],
  SQL_VARIANT_PROPERTY(p.value, 'Scale') as scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') as collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') as maxlength,
  CASE WHEN SQL_VARIANT_PROPERTY(p.value, 'Collation') IS NULL THEN NULL ELSE DATABASEPROPERTYEX(DB_NAME(), 'Collation') END as dbcollation
FROM
  sys.extended_properties AS p WITH(NOLOCK)
LEFT JOIN
  sys.event_notifications AS en WITH(NOLOCK)
  ON p.major_id = en.object_id
LEFT JOIN
  sys.service_queues AS q WITH(NOLOCK)
  ON en.parent_id = q.object_id
WHERE
  p.class = 1 AND
  p.minor_id = 0 AND
  en.object_id > 0
ORDER BY
  en.parent_id,
  en.name,
  p.name")
		{
		}

		protected override void Read(IDataReader reader, SqlExtendedPropertyModel model)
		{
			// This runs first, because the queue link below needs model.Parent to be set once it
			// returns.
			base.Read(reader, model);

			// A row whose queue join found nothing is read as null
			// here and skipped by the empty check.
			string queueName = reader.IsDBNull(reader.GetOrdinal("queue_name")) ? null : reader.GetString(reader.GetOrdinal("queue_name"));

			if (!String.IsNullOrEmpty(queueName))
			{
				// schema_name comes from the same queue row as the non-empty queue_name, so it is
				// read without a null check.
				string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
				model.Parent.Parent = GetDbObject(schemaName, queueName, DbObjectType.Queue, null);
			}
		}
	}
}
