using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.Documenter.SqlServer;
using SqlServerObjectReaders;

namespace FunctionIndexes
{
    /// <summary>
    /// Reads the indexes and keys of the tables that table-valued functions return.
    /// </summary>
    internal class FunctionIndexReader : IndexAndConstraintReader
    {
        public FunctionIndexReader()
            : base(DbObjectType.TableValuedFunction, "Function Indexes", false, false)
        {
        }

        public override string GetQuery(string database)
        {
            return PreprocessQuery(IsSqlAzure() ? Queries.FunctionIndexConstraints2005Azure : Queries.FunctionIndexConstraints2005,
                new KeyValuePair<string, object>[] { Is2008Variable(), Is2012Parameter(), IsAzureParameter() });
        }
    }
}
