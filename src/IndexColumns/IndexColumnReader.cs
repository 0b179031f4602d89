using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Documenter.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace IndexColumns
{
    /// <summary>
    /// Adds the columns of the indexes of one kind of object (tables, views, table types,
    /// table-valued functions) to the index models, in key order.
    /// </summary>
    internal class IndexColumnReader : DbObjectReader
    {
        private readonly DbObjectType parentType;
        private IDescribeModelCollection indexes;
        private int position;

        public IndexColumnReader(DbObjectType parentType)
            : base("Index Columns of " + parentType)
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
            if (!IsSqlServer2005())
            {
                throw new NotSupportedException();
            }
            if (parentType == DbObjectType.UserTableType)
            {
                return Queries.TableTypeIndexColumns;
            }
            return string.Format(PreprocessQuery(Queries.IndexColumns2005, new KeyValuePair<string, object>[] { IsBackupParameter() }), GetObjectTypeCodes(parentType));
        }

        /// <summary>
        /// A row whose index was not read is passed over.
        /// </summary>
        public override void Read(IDataReader reader)
        {
            IDbObjectModel index = ModelResolver.GetChildModel(indexes, reader.GetString(reader.GetOrdinal("schema_name")),
                reader.GetString(reader.GetOrdinal("object_name")), reader.GetString(reader.GetOrdinal("index_name")), ref position);
            if (index != null)
            {
                AddRef(index, reader.GetString(reader.GetOrdinal("column_name")), DbObjectType.Column, reader.Get("is_included_column", false) ? "IncludedColumn" : "IndexColumn");
            }
        }
    }
}
