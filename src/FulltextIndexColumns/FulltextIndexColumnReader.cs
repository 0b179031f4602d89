using System.Collections.Generic;
using System.Data;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace FulltextIndexColumns
{
    /// <summary>
    /// Adds the columns of each full-text index of tables or views to the index model.
    /// </summary>
    internal class FulltextIndexColumnReader : DbObjectReader
    {
        private readonly DbObjectType parentType;
        private IDescribeModelCollection indexes;
        private int position;

        public FulltextIndexColumnReader(DbObjectType parentType)
            : base("Fulltext Index Columns of " + parentType)
        {
            this.parentType = parentType;
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            indexes = new DescribedIndexes(Context.GetCollection(this, parentType | DbObjectType.Index).OfType<SqlFullTextIndexModel>());
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2005())
            {
                throw new System.NotSupportedException();
            }
            return string.Format(PreprocessQuery(Queries.FulltextIndexColumns, new KeyValuePair<string, object>[] { Is2012Parameter(), IsBackupParameter() }),
                GetObjectTypeCodes(parentType));
        }

        public override void Read(IDataReader reader)
        {
            string parentName = reader.GetString(reader.GetOrdinal("parent_name"));
            IDbObjectModel index = ModelResolver.GetChildModel(indexes, reader.GetString(reader.GetOrdinal("schema_name")), parentName, parentName, ref position);
            if (index != null)
            {
                AddRef(index, reader.GetString(reader.GetOrdinal("column_name")), DbObjectType.Column, "IndexColumn");
            }
        }

        /// <summary>
        /// The full-text indexes among the indexes read.
        /// </summary>
        private sealed class DescribedIndexes : List<IDbObjectModel>, IDescribeModelCollection
        {
            public DescribedIndexes(IEnumerable<IDbObjectModel> models)
                : base(models)
            {
            }
        }
    }
}
