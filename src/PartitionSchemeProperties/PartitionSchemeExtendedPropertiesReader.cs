/*
 * Reads extended properties on partition schemes and documents each one under its scheme. The
 * query takes class 20 properties joined to sys.partition_schemes through data_space_id, ordered
 * by scheme name and property name. Read builds the property model and references the scheme by
 * name alone, since partition schemes have no schema.
 */
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using DbObjectReaders;

namespace PartitionSchemeProperties
{
    class PartitionSchemeExtendedPropertiesReader : DbObjectReader
    {
        public PartitionSchemeExtendedPropertiesReader()
            : base("Partition Scheme Extended Properties")
        {
        }

        public override string GetQuery(string queryModifier)
        {
            // This query runs without a server version check.
            return @"SELECT
  ps.name AS scheme_name,
  p.name,
  p.class,
  p.value as property_value,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') AS basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') AS precision,
  SQL_VARIANT_PROPERTY(p.value, 'Scale') AS scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') AS collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') AS maxlength
FROM sys.extended_properties AS p WITH(NOLOCK)
JOIN sys.partition_schemes AS ps WITH(NOLOCK) ON p.major_id = ps.data_space_id
WHERE
  p.class = 20
ORDER BY
  ps.name,
  p.name";
        }

        public override void Read(IDataReader reader)
        {
            SqlExtendedPropertyModel prop = ReadExtendedProperty(reader);

            string name = reader.GetString(reader.GetOrdinal("scheme_name"));
            // A name-only reference, because partition schemes are database-scoped.
            prop.Parent = GetObjectReference(name, DbObjectType.PartitionScheme, null);
            AddDocumentation(prop, null);
        }
    }
}
