/*
 * Supplies the base extended-property reader with the assembly object type and a query that
 * returns one row per property, named by its assembly through a join on sys.assemblies. The
 * sql_variant metadata columns (base type, precision, scale, collation, max length) come back next
 * to the raw value.
 */
using System.Reflection;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Utils;

namespace AssemblyExtendedProperties
{
    /// <summary>
    /// Loads extended properties attached to assemblies (class 5), only those on the assembly
    /// itself, since minor_id is fixed at 0.
    /// </summary>
    internal class AssemblyExtendedPropertiesQuery : SqlServerExtendedPropertyReader
    {
        /// <summary>
        /// Numeric and decimal values are also returned as text in string_value, cast to
        /// nvarchar(42); every other base type gets null there. The left join keeps a property
        /// whose assembly row is missing, with a null parent. dbcollation is set only when the
        /// value itself carries a collation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
		public AssemblyExtendedPropertiesQuery() : base(DbObjectType.Assembly, "SELECT\r\n  p.class,\r\n  p.name,\r\n  p.value as property_value,\r\n  case when SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'numeric' OR SQL_VARIANT_PROPERTY(p.value, 'BaseType') = 'decimal' then CAST(p.value AS nvarchar(42)) else null end as string_value,\r\n  o.name as parent,\r\n  p.minor_id,\r\n  SQL_VARIANT_PROPERTY(p.value, 'BaseType') as basetype,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Precision') as [precision],\r\n  SQL_VARIANT_PROPERTY(p.value, 'Scale') as scale,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Collation') as collation,\r\n  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') as maxlength,\r\n  CASE WHEN SQL_VARIANT_PROPERTY(p.value, 'Collation') IS NULL THEN NULL ELSE DATABASEPROPERTYEX(DB_NAME(), 'Collation') END as dbcollation\r\nFROM\r\n  sys.extended_properties AS p WITH(NOLOCK)\r\nLEFT JOIN\r\n  sys.assemblies AS o WITH(NOLOCK)\r\n  ON p.major_id = o.assembly_id\r\nWHERE\r\n  p.class = 5 AND\r\n  p.minor_id = 0\r\nORDER BY\r\n  p.name")
		{
		}
    }
}
