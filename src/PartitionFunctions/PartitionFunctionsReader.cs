/*
 * Reads partition functions and builds one model per row. The query joins each function to its
 * parameter and to the parameter's system type, ordered by function name. Read fills the model
 * through the base loader, then sets which side of each boundary holds the boundary value and
 * references the parameter's type.
 */
using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using DatabaseObjectModels;

namespace PartitionFunctions
{
    class PartitionFunctionsReader : ExtendedPropertyLoaderBase
    {
        public PartitionFunctionsReader()
            : base("Partition Functions")
        {
        }

        public override string GetQuery(string queryModifier)
        {
            if (IsServerVersionSupported())
            {
                // max_length is in bytes, so for nchar and nvarchar it is halved to a character
                // count; for example nvarchar(50) reports 100 and yields 50. The system_type_id =
                // user_type_id condition keeps only the base system type row.
                return @"SELECT
  pf.name as name,
  pf.boundary_value_on_right AS is_right_range,
  CASE WHEN t.name IN (N'nchar', N'nvarchar') THEN pp.max_length/2 ELSE pp.max_length END AS type_length,
  pp.precision,
  pp.scale,
  t.name as type_name,
  t.scale AS type_scale, 
  t.precision AS type_precision,
  t.is_user_defined,
  s.name AS type_schema_name
FROM sys.partition_functions as pf WITH (NOLOCK)
INNER JOIN sys.partition_parameters as pp WITH (NOLOCK) ON pf.function_id = pp.function_id
INNER JOIN sys.types as t WITH (NOLOCK) ON pp.system_type_id = t.system_type_id AND t.system_type_id=t.user_type_id
INNER JOIN sys.schemas s ON t.schema_id = s.schema_id
ORDER BY pf.name";
            }
            
            throw new NotSupportedException();
        }

        public override void Read(IDataReader reader)
        {
            var partitionFunction = new SqlPartitionFunctionModel(new ObjectModelName(this.Context.NameConverter), GetServerVersion());

            Read(partitionFunction, reader);

            // boundary_value_on_right true maps to Right (RANGE RIGHT) and false maps to Left.
            partitionFunction.RangeSide = reader.GetBoolean(reader.GetOrdinal("is_right_range")) ? PartitionSide.Right : PartitionSide.Left;

            // The type reference is built from the type_name column of the same row.
            partitionFunction.AddReference(GetTableTypeReference(reader, "type_name", false));
        }
    }
}
