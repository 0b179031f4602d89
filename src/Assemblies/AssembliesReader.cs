using System;
using System.Collections.Generic;
using System.Data;
using AuthorizableModels;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;

namespace Assemblies
{
    /// <summary>
    /// Reads the database's CLR assemblies (from 2008 on, the user-defined ones only); their
    /// files are read by the assembly files reader below it.
    /// </summary>
    internal class AssembliesReader : NamedFetcherBase
    {
        public AssembliesReader()
            : base("Assemblies")
        {
        }

        public override string GetQuery(string database)
        {
            if (IsSqlServer2005())
            {
                return PreprocessQuery(Queries.Assembly, new KeyValuePair<string, object>[] { Is2008Variable() });
            }
            throw new NotSupportedException();
        }

        public override void Read(IDataReader reader)
        {
            Read(new SqlAssemblyModel(new ObjectModelName(Context.NameConverter), GetLocation()), reader);
        }
    }
}
