using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace FilteredIndexes
{
    /// <summary>
    /// Sets the filter of the filtered indexes (SQL Server 2008 and later) of one kind of
    /// object.
    /// </summary>
    internal class FilteredIndexReader : DbObjectReader
    {
        private readonly DbObjectType parentType;
        private IDescribeModelCollection indexes;
        private int position;

        public FilteredIndexReader(DbObjectType parentType)
            : base("Filtered Indexes of " + parentType)
        {
            this.parentType = parentType;
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            indexes = Context.GetCollection(this, parentType | DbObjectType.Index);
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2008())
            {
                throw new NotSupportedException();
            }
            return string.Format(@"SELECT
  SCHEMA_NAME(o.schema_id) AS schema_name,
  o.name AS parent_name,
  i.name,
  i.filter_definition
FROM sys.indexes AS i WITH(NOLOCK)
JOIN sys.objects AS o WITH(NOLOCK) ON o.object_id = i.object_id
WHERE i.has_filter = 1 AND RTRIM(o.type) IN ({0})
ORDER BY schema_name, parent_name, i.name", GetObjectTypeCodes(parentType));
        }

        public override void Read(IDataReader reader)
        {
            SqlRelationalIndexModel index = ModelResolver.GetChildModel(indexes, reader.GetString(reader.GetOrdinal("schema_name")),
                reader.GetString(reader.GetOrdinal("parent_name")), reader.GetString(reader.GetOrdinal("name")), ref position) as SqlRelationalIndexModel;
            if (index != null)
            {
                index.FilterPredicate = reader.GetString(reader.GetOrdinal("filter_definition"));
            }
        }
    }
}
