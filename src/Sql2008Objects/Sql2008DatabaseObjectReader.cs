using System;
using System.Data;
using AuthorizableModels;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;

namespace Sql2008Objects
{
    /// <summary>
    /// Reads the database objects that came with SQL Server 2008: the full-text stoplists.
    /// </summary>
    internal class Sql2008DatabaseObjectReader : NamedFetcherBase
    {
        public Sql2008DatabaseObjectReader()
            : base("Fulltext Stoplists")
        {
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2008() || IsSqlAzure())
            {
                throw new NotSupportedException();
            }
            return Queries.FulltextStoplist;
        }

        public override void Read(IDataReader reader)
        {
            Read(new SqlFullTextStoplistModel(new ObjectModelName(Context.NameConverter), GetLocation()), reader);
        }
    }
}
