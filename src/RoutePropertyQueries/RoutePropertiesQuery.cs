/*
 * Supplies the shared extended-property reader with a query for route properties under
 * DbObjectType.Route, and the base class does all row reading.
 */
using Devart.SytaTor;

namespace RoutePropertyQueries
{
	internal class RoutePropertiesQuery : SqlServerExtendedPropertyReader
	{
		/// <summary>
		/// r.route_id is returned as object_id and drives the ordering. The LEFT JOIN keeps
		/// properties with no matching route, giving them NULL parent and object_id.
		/// </summary>
		public RoutePropertiesQuery() : base(DbObjectType.Route,
		@"SELECT
  p.class,
  p.name,
  r.name as parent,
  p.value as property_value,
  case when SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'numeric' OR SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'decimal' then CAST(p.value AS nvarchar(42)) else null end as string_value,
  r.route_id as object_id,
  p.minor_id,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') as basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') as [precision],
  SQL_VARIANT_PROPERTY(p.value, 'Scale') as scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') as collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') as maxlength,
  CASE WHEN SQL_VARIANT_PROPERTY(p.value, 'Collation') IS NULL THEN NULL ELSE DATABASEPROPERTYEX(DB_NAME(), 'Collation') END as dbcollation
FROM
  sys.extended_properties AS p WITH(NOLOCK)
LEFT JOIN sys.routes AS r WITH(NOLOCK)
  ON p.major_id = r.route_id
WHERE
  p.class = 19 AND
  p.minor_id = 0
ORDER BY
  r.route_id,
  p.name")
		{
		}
	}
}
