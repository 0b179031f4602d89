/*
 * Reads extended properties on partition functions and documents each one under its function. The
 * query takes class 21 properties joined to sys.partition_functions, ordered by function name and
 * property name. Read builds the property model and references the function by name alone, since
 * partition functions do not belong to a schema.
 */
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using DbObjectReaders;

namespace PartitionFunctionProperties
{
    class PartitionFunctionExtendedPropertiesReader : DbObjectReader
    {
        public PartitionFunctionExtendedPropertiesReader()
            : base("Partition Function Extended Properties")
        {
        }

        public override string GetQuery(string queryModifier)
        {
            // This query runs without a server version check, unlike the partition function and
            // scheme readers.
            return @"SELECT
  pf.name AS function_name,
  p.name,
  p.class,
  p.value as property_value,
  SQL_VARIANT_PROPERTY(p.value, 'BaseType') as basetype,
  SQL_VARIANT_PROPERTY(p.value, 'Precision') as precision,
  SQL_VARIANT_PROPERTY(p.value, 'Scale') as scale,
  SQL_VARIANT_PROPERTY(p.value, 'Collation') as collation,
  SQL_VARIANT_PROPERTY(p.value, 'MaxLength') as maxlength
FROM sys.extended_properties AS p WITH(NOLOCK)
JOIN sys.partition_functions AS pf WITH(NOLOCK) ON p.major_id = pf.function_id
WHERE
  p.class = 21 
ORDER BY
  pf.name,
  p.name";
        }

        public override void Read(IDataReader reader)
        {
            SqlExtendedPropertyModel prop = ReadExtendedProperty(reader);

            var name = reader.GetString(reader.GetOrdinal("function_name"));
            // Only the function name is needed, because partition functions are database-scoped
            // and have no schema.
            prop.Parent = GetObjectReference(name, DbObjectType.PartitionFunction, null);
            AddDocumentation(prop, null);
        }
    }
}
