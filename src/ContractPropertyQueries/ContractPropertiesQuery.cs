/*
 * Supplies the shared extended-property reader with a query for service-contract properties under
 * DbObjectType.Contract. The base class runs the query and turns each row into a property model,
 * and this class adds no reading logic of its own.
 */
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;

namespace ContractPropertyQueries
{
	internal class ContractPropertiesQuery : SqlServerExtendedPropertyReader
	{
		/// <summary>
		/// The LEFT JOIN keeps properties that match no contract, with NULL parent and object_id.
		/// string_value holds text only for numeric or decimal values, and dbcollation is filled
		/// only when the value has a collation.
		/// </summary>
		public ContractPropertiesQuery()
            : base(DbObjectType.Contract,
		@"
SELECT
  p.class,
  p.name,
  sc.name as parent,
  p.value as property_value,
  case when SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'numeric' OR SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'decimal' then CAST(p.value AS nvarchar(42)) else null end as string_value,
  sc.service_contract_id as object_id,
  p.minor_id,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') as basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') as [precision],
  SQL_VARIANT_PROPERTY(p.value, 'Scale') as scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') as collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') as maxlength,
  CASE WHEN SQL_VARIANT_PROPERTY(p.value, 'Collation') IS NULL THEN NULL ELSE DATABASEPROPERTYEX(DB_NAME(), 'Collation') END as dbcollation
FROM
  sys.extended_properties AS p WITH(NOLOCK)
LEFT JOIN sys.service_contracts AS sc WITH(NOLOCK)
  ON p.major_id = sc.service_contract_id
WHERE
  p.class = 16 AND
  p.minor_id = 0
ORDER BY
  sc.service_contract_id,
  p.name")
		{
		}
	}
}
