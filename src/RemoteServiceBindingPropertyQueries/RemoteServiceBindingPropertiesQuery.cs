/*
 * Supplies the shared extended-property reader with a query for remote-service-binding properties
 * under DbObjectType.RemoteServiceBinding. All row reading is left to the base class.
 */
using Devart.SytaTor;

namespace RemoteServiceBindingPropertyQueries
{
	internal class RemoteServiceBindingPropertiesQuery : SqlServerExtendedPropertyReader
	{
		/// <summary>
		/// rsb.remote_service_binding_id is returned as object_id, and ORDER BY uses that alias.
		/// The LEFT JOIN keeps properties with no matching binding, giving them NULL parent and
		/// object_id.
		/// </summary>
		public RemoteServiceBindingPropertiesQuery() : base(DbObjectType.RemoteServiceBinding,
		@"SELECT
  p.class,
  p.name,
  rsb.name as parent,
  p.value as property_value,
  case when SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'numeric' OR SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'decimal' then CAST(p.value AS nvarchar(42)) else null end as string_value,
  rsb.remote_service_binding_id as object_id,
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
  sys.remote_service_bindings AS rsb WITH(NOLOCK)
  ON p.major_id = rsb.remote_service_binding_id
WHERE
  p.class = 18 AND
  p.minor_id = 0
ORDER BY
  object_id,
  p.name")
		{
		}
	}
}
