using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using DbObjectReaders;
using ModelResolution;
using ServerObjectLookup;

namespace FulltextIndexes
{
    /// <summary>
    /// Reads the full-text index of each table or view, named as its object, with references to
    /// its catalog, its key index, its stoplist and its filegroup.
    /// </summary>
    internal class FulltextIndexReader : ServerObjectLookupBase
    {
        public FulltextIndexReader(DbObjectType parentType)
            : base(parentType, "Fulltext Indexes of " + parentType)
        {
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2005())
            {
                throw new System.NotSupportedException();
            }
            return string.Format(PreprocessQuery(Queries.FulltextIndexes, new KeyValuePair<string, object>[] { Is2008Variable(), Is2012Parameter(), IsBackupParameter() }),
                DbObjectReader.GetObjectTypeCodes(ParentObjectType));
        }

        public override void Read(IDataReader reader)
        {
            SqlFullTextIndexModel model = new SqlFullTextIndexModel(new ObjectModelName(Context.NameConverter), GetLocation());
            string parentName = reader.GetString(reader.GetOrdinal("parent_name"));
            model.Name = parentName;
            AddRef(model, reader.GetString(reader.GetOrdinal("fulltext_catalog")), DbObjectType.FulltextCatalog, "Catalog");
            AddRef(model, reader.GetString(reader.GetOrdinal("index_name")), DbObjectType.Index, "KeyIndex");
            AddRef(model, DbObjectType.FulltextStoplist, "Stoplist", reader, "stoplist_name");
            AddRef(model, DbObjectType.FileGroup, "Storage", reader, "file_group");
            AttachToParent(model, reader.GetString(reader.GetOrdinal("schema_name")), parentName);
        }
    }
}
