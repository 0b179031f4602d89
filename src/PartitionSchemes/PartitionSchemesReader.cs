/*
 * Reads partition schemes and builds one model per row, linked to its partition function. The
 * query joins each scheme to its function and to a subquery giving the type of the data spaces the
 * scheme maps onto. Read adds the function reference first and then lets the base loader fill the
 * model from the row.
 */
using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using DatabaseObjectModels;

namespace PartitionSchemes
{
    class PartitionSchemesReader : ExtendedPropertyLoaderBase
    {
        public PartitionSchemesReader()
            : base("Partition Schemes")
        {
        }

        public override string GetQuery(string queryModifier)
        {
            if (IsServerVersionSupported())
            {
                // The subquery returns one row per scheme and distinct destination type; the inner
                // joins drop schemes with no destination data spaces. data_space_id is aliased as
                // object_id.
                return @"SELECT
  schemas.name,
  schemas.is_default,
  schemas.data_space_id as object_id,
  functions.name as [functionName],
  schemaTypeQuery.destination_type
FROM sys.partition_schemes schemas WITH (NOLOCK)
LEFT JOIN sys.partition_functions functions WITH (NOLOCK) ON functions.function_id=schemas.function_id
INNER JOIN
(
  SELECT DISTINCT
    partit_schemas.data_space_id AS partit_schema_id,
    targetspaces.type AS destination_type
  FROM
    sys.partition_schemes partit_schemas WITH (NOLOCK)
    LEFT OUTER JOIN sys.destination_data_spaces dds WITH (NOLOCK)
      ON partit_schemas.data_space_id = dds.partition_scheme_id 
    INNER JOIN sys.data_spaces targetspaces
      ON targetspaces.data_space_id = dds.data_space_id
) AS schemaTypeQuery
on schemas.data_space_id = schemaTypeQuery.partit_schema_id
ORDER BY schemas.name";
            }
            
            throw new NotSupportedException();
        }

        public override void Read(IDataReader reader)
        {
            var partitionScheme = new SqlPartitionSchemeModel(new ObjectModelName(this.Context.NameConverter), GetServerVersion());

            // The reference is built from the functionName column and passes "Source" as its last
            // argument.
            partitionScheme.AddReference(GetObjectReference(reader.GetString(reader.GetOrdinal("functionName")), DbObjectType.PartitionFunction, "Source"));

            Read(partitionScheme, reader);
        }
    }
}
