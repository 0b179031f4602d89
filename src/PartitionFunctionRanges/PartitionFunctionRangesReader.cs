/*
 * Fills already-described partition function models with their boundary values. BeforeFetch must
 * run before Read so that the partition function collection is available. Each row names a
 * function and one boundary value; Read finds the function through a cursor and appends the value.
 * Rows sorted by function name let the cursor move forward through the collection.
 */
using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace PartitionFunctionRanges
{
    class PartitionFunctionRangesReader : DbObjectReader
    {
        public PartitionFunctionRangesReader()
            : base("Partition Function Ranges")
        {
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            // Fetched once per fetch; every Read resolves names against this collection.
            this._partitionFunctionCollection = Context.GetCollection(this, DbObjectType.PartitionFunction);
        }

        public override string GetQuery(string queryModifier)
        {
            if (IsServerVersionSupported())
            {
                // Ordering by name and then boundary_id keeps each function's boundary values in
                // ascending boundary order.
                return @"SELECT
  pr.value as partition_value,
  pf.name
FROM sys.partition_range_values pr WITH (NOLOCK)
INNER JOIN sys.partition_functions pf WITH (NOLOCK) ON pf.function_id = pr.function_id
ORDER BY pf.name, pr.boundary_id";
            }
            
            throw new NotSupportedException();
        }

        public override void Read(IDataReader reader)
        {
            string name = reader.GetString(reader.GetOrdinal("name"));
            // The as-cast yields null when the found model is not a partition function model, and
            // such rows are skipped.
            var partitionFunctionModel = ModelResolver.GetModel(this._partitionFunctionCollection, name, ref this._position) as SqlPartitionFunctionModel;
            if (partitionFunctionModel != null)
            {
                // Values are appended in row order, so each function's list follows boundary_id
                // order.
                partitionFunctionModel.Values.Add(reader.GetValue(reader.GetOrdinal("partition_value")));
            }
        }

        private IDescribeModelCollection _partitionFunctionCollection;
        /// <summary>
        /// Search cursor shared by all Read calls; it starts at zero.
        /// </summary>
        private int _position;
    }
}
