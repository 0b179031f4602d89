/*
 * Supplies a fixed SQL Server query to the base reader, tagged with the asymmetric key object
 * type. The query lists extended properties whose class is 26 and minor_id is 0, each paired with
 * the name of the asymmetric key whose id matches its major_id.
 */
using Devart.SytaTor;
using System.Runtime.CompilerServices;

namespace AsymmetricKeyQueries
{
    internal class AsymmetricKeyPropertiesQuery : SqlServerExtendedPropertyReader
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AsymmetricKeyPropertiesQuery()
            : base(DbObjectType.AsymmetricKey, "SELECT\r\n  p.class,\r\n  p.name,\r\n  p.value as property_value,\r\n  case when SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'numeric' OR SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'decimal' then CAST(p.value AS nvarchar(42)) else null end as string_value,\r\n  o.name as parent,\r\n  p.minor_id,\r\n  SQL_VARIANT_PROPERTY(p.value, 'BaseType') as basetype,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Precision') as [precision],\r\n  SQL_VARIANT_PROPERTY(p.value, 'Scale') as scale,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Collation') as collation,\r\n  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') as maxlength,\r\n  CASE WHEN SQL_VARIANT_PROPERTY(p.value, 'Collation') IS NULL THEN NULL ELSE DATABASEPROPERTYEX(DB_NAME(), 'Collation') END as dbcollation\r\nFROM\r\n  sys.extended_properties AS p WITH(NOLOCK)\r\nLEFT JOIN\r\n  sys.asymmetric_keys AS o WITH(NOLOCK)\r\n  ON p.major_id = o.asymmetric_key_id\r\nWHERE\r\n  p.class = 26 AND\r\n  p.minor_id = 0\r\nORDER BY\r\n  p.name")
        {
        }
    }
}
