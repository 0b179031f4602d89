using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace Sql2008ObjectDetails
{
    /// <summary>
    /// Adds their stopwords to the full-text stoplists read.
    /// </summary>
    internal class Sql2008DatabaseObjectDetailReader : DbObjectReader
    {
        private IDescribeModelCollection stoplists;
        private int position;

        public Sql2008DatabaseObjectDetailReader()
            : base("Fulltext Stopwords")
        {
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            stoplists = Context.GetCollection(this, DbObjectType.FulltextStoplist);
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2008() || IsSqlAzure())
            {
                throw new NotSupportedException();
            }
            return Queries.FulltextStopwords;
        }

        public override void Read(IDataReader reader)
        {
            SqlFullTextStoplistModel stoplist = ModelResolver.FindByName(stoplists, reader.GetString(reader.GetOrdinal("name")), ref position) as SqlFullTextStoplistModel;
            if (stoplist != null)
            {
                stoplist.Stopwords.Add(reader.GetString(reader.GetOrdinal("stopword")));
            }
        }
    }
}
