/*
 * Supplies the shared extended-property reader with a query for service properties under
 * DbObjectType.Service, and the base class does all row reading.
 */
using Devart.SytaTor;

namespace ServicePropertyQueries
{
	internal class ServicePropertiesQuery : SqlServerExtendedPropertyReader
	{
		/// <summary>
		/// s.service_id is returned as object_id and orders the rows. The LEFT JOIN keeps
		/// properties with no matching service, giving them NULL parent and object_id.
		/// </summary>
		public ServicePropertiesQuery() : base(DbObjectType.Service,
		@"SELECT
  p.class,
  p.name,
  s.name as parent,
  p.value as property_value,
  case when SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'numeric' OR SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'decimal' then CAST(p.value AS nvarchar(42)) else null end as string_value,
  s.service_id as object_id,
  p.minor_id,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') as basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') as [precision],
  SQL_VARIANT_PROPERTY(p.value, 'Scale') as scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') as collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') as maxlength,
  CASE WHEN SQL_VARIANT_PROPERTY(p.value, 'Collation') IS NULL THEN NULL ELSE DATABASEPROPERTYEX(DB_NAME(), 'Collation') END as dbcollation
FROM
  sys.extended_properties AS p WITH(NOLOCK)
LEFT JOIN sys.services AS s WITH(NOLOCK)
  ON p.major_id = s.service_id
WHERE
  p.class = 17 AND
  p.minor_id = 0
ORDER BY
  s.service_id,
  p.name")
		{
		}
	}
}
