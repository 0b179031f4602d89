/*
 * Supplies the shared extended-property reader with a query for message-type properties under
 * DbObjectType.MessageType, and the base does all row reading.
 */
using Devart.SytaTor;

namespace MessageTypePropertyQueries
{
	internal class MessageTypePropertiesQuery : SqlServerExtendedPropertyReader
	{
		/// <summary>
		/// ORDER BY object_id refers to the select alias for mt.message_type_id. Properties with no
		/// matching message type still come through the LEFT JOIN with NULL parent and object_id.
		/// </summary>
		public MessageTypePropertiesQuery() : base(DbObjectType.MessageType,
		@"SELECT
  p.class,
  p.name,
  mt.name as parent,
  p.value as property_value,
  case when SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'numeric' OR SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'decimal' then CAST(p.value AS nvarchar(42)) else null end as string_value,
  mt.message_type_id as object_id,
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
  sys.service_message_types AS mt WITH(NOLOCK)
  ON p.major_id = mt.message_type_id
WHERE
  p.class = 15 AND
  p.minor_id = 0
ORDER BY
  object_id,
  p.name")
		{
		}
	}
}
