/*
 * Gives the base extended-property reader the certificate object type and a query that names each
 * property's owner through a join on certificate_id in sys.certificates. Rows are sorted by
 * property name.
 */
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Utils;

namespace CertificateExtendedProperties
{
    /// <summary>
    /// Loads extended properties on certificates (class 25), only those on the certificate itself
    /// (minor_id 0).
    /// </summary>
    internal class CertificateExtendedPropertiesQuery : SqlServerExtendedPropertyReader
    {
        /// <summary>
        /// Unlike the assembly query, this one has no string_value column, so numeric and decimal
        /// values arrive only as the raw variant. A property with no matching certificate still
        /// appears, with a null parent.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CertificateExtendedPropertiesQuery() : base(DbObjectType.Certificate, "\r\nSELECT\r\n  p.class,\r\n  p.name,\r\n  p.value as property_value,\r\n  o.name as parent,\r\n  p.minor_id,\r\n  SQL_VARIANT_PROPERTY(p.value, 'BaseType') as basetype,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Precision') as [precision],\r\n  SQL_VARIANT_PROPERTY(p.value, 'Scale') as scale,\r\n  SQL_VARIANT_PROPERTY(p.value, 'Collation') as collation,\r\n  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') as maxlength,\r\n  CASE WHEN SQL_VARIANT_PROPERTY(p.value, 'Collation') IS NULL THEN NULL ELSE DATABASEPROPERTYEX(DB_NAME(), 'Collation') END as dbcollation\r\nFROM\r\n  sys.extended_properties AS p WITH(NOLOCK)\r\nLEFT JOIN\r\n  sys.certificates AS o WITH(NOLOCK)\r\n  ON p.major_id = o.certificate_id\r\nWHERE\r\n  p.class = 25 AND\r\n  p.minor_id = 0\r\nORDER BY\r\n  p.name")
		{
		}
    }
}
