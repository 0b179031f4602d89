/*
 * Turns one catalog row per index or constraint into models and attaches them to their parent by
 * schema and parent name. Read dispatches on the row's type code. PK and UQ build a relational
 * index plus a unique key that reference each other, C and D build check and default constraints,
 * and IX builds an XML, spatial, columnstore or relational index chosen by index_type and server
 * capabilities. Shared helpers read the common index options from version-dependent columns. Two
 * flags fixed at construction decide whether relational indexes also read storage and filestream
 * placement.
 */
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using ServerObjectLookup;
using ModelResolution;

namespace SqlServerObjectReaders
{
    /// <summary>
    /// Subclasses supply the query; every row must at least carry type, schema_name and
    /// parent_name, because Read reads them for every row.
    /// </summary>
    internal abstract class IndexAndConstraintReader : ServerObjectLookupBase
    {

        /// <summary>
        /// When true (and the server is not Azure), relational indexes read their partition scheme
        /// or filegroup placement.
        /// </summary>
        bool tableIndex;
        /// <summary>
        /// Adds filestream placement on 2008 and higher; it only takes effect together with
        /// tableIndex.
        /// </summary>
        bool includePhysicalRelations;

        public IndexAndConstraintReader(DbObjectType type, string caption, bool tableIndex, bool includePhysicalRelations) : base(type, caption)
        {
            this.tableIndex = tableIndex;
            this.includePhysicalRelations = includePhysicalRelations;
        }

        public override void Read(IDataReader reader)
        {
            SqlIndexModel index = null;
            DbObjectModel indexRef = null;

            // An unrecognized type code creates nothing, but schema_name and parent_name are still
            // read.
            string type = reader.GetString(reader.GetOrdinal("type"));
            switch (type)
            {
                case "PK":
                case "UQ":
                    index = CreateRelationalIndex(reader);
                    // CreateRelationalIndex returns a SqlRelationalIndexModel, so the cast is
                    // non-null; "PK" marks the key as primary.
                    indexRef = CreateUniqueKey(index as SqlRelationalIndexModel, type == "PK");
                    break;
                case "C":
                    indexRef = CreateCheckConstraint(reader);
                    break;
                case "D":
                    indexRef = CreateDefaultConstraint(reader);
                    break;
                case "IX":
                    // index_type 3 selects XML, 4 spatial, 5 or 6 columnstore, and anything else
                    // relational. A special kind is used only when the matching capability is
                    // supported, otherwise the row falls back to a relational index.
                    int index_type = reader.GetByte(reader.GetOrdinal("index_type"));
                    if (Context.IsPropertySupported("XmlType") && index_type == 3)
                        index = CreateXmlIndex(reader);
                    else if (Context.IsPropertySupported("SupportsSpatial") && index_type == 4)
                        index = ReadSpatialIndex(reader);
                    else if (Context.IsPropertySupported("SupportsColumnstoreIndex") && (index_type == 5 || index_type == 6))
                        index = CreateColumnstoreIndex(reader, false);
                    else
                        index = CreateRelationalIndex(reader);
                    break;
            }

            // is_system falls back to false when the column gives no value; constraints read their
            // own flag inside their builders.
            if (index != null)
                index.IsSystem = reader.Get<bool>("is_system", false);
            string schemeName = reader.GetString(reader.GetOrdinal("schema_name"));
            string tableName = reader.GetString(reader.GetOrdinal("parent_name"));

            // The key or constraint is attached before the index, so a PK row attaches the key
            // first and then the index.
            if (indexRef != null)
                AttachToParent(indexRef, schemeName, tableName);
            if (index != null)
                AttachToParent(index, schemeName, tableName);
        }

        /// <summary>
        /// The key takes the index's name and naming flag. The index references the key under
        /// Index_RelatedKey and the key references the index under Key_RelatedIndex, so either can
        /// find its counterpart.
        /// </summary>
        UniqueKeyModel CreateUniqueKey(SqlRelationalIndexModel index, bool isPrimary)
        {
            SqlUniqueKeyModel uniqueKey = new SqlUniqueKeyModel(new ObjectModelName(Context.NameConverter), CRG);
            uniqueKey.IsPrimary = isPrimary;
            uniqueKey.Name = index.Name;
            uniqueKey.IsSystemNamed = index.IsSystemNamed;

            AddRef(index, uniqueKey.Name, uniqueKey.Type, "Index_RelatedKey");
            AddRef(uniqueKey, index.Name, index.Type, "Key_RelatedIndex");
            return uniqueKey;
        }

        protected SqlRelationalIndexModel CreateRelationalIndex(IDataReader reader)
        {
            SqlRelationalIndexModel index = new SqlRelationalIndexModel(new ObjectModelName(Context.NameConverter), CRG);

            ApplyIndexProperties(index, reader, true);

            // Before 2005 the clustered flag comes from an is_clustered column instead of
            // index_type == 1.
            if (IsServer2005OrHigher())
                index.IsClustered = (reader.GetByte(reader.GetOrdinal("index_type")) == 1);
            else
                index.IsClustered = reader.GetBoolean(reader.GetOrdinal("is_clustered"));

            index.IsSystemNamed = reader.GetBoolean(reader.GetOrdinal("is_system_named"));
            // A filter predicate is read only on 2008 and higher or on Azure, and it is null when
            // absent.
            if (IsServer2008OrHigher() || IsSqlAzure())
                index.FilterPredicate = reader.Get<string>("filter_definition", null);

            if (tableIndex && !IsSqlAzure())
            {
                ReadIndexStorage(reader, index);
                if (includePhysicalRelations && IsServer2008OrHigher())
                {
                    index.FileStreamOption = ReadIndexPhysicalRelation(DbObjectType.FileGroup, "FileStream", reader, "filestream_filegroup");
                    // The filestream filegroup wins. Only when it yields nothing is a filestream
                    // partition scheme tried, with no role name.
                    if (index.FileStreamOption == null)
                        index.FileStreamOption = ReadIndexPhysicalRelation(DbObjectType.PartitionScheme, null, reader, "filestream_partitionscheme");
                }
            }
            return index;
        }

        protected SqlXmlIndexModel CreateXmlIndex(IDataReader reader)
        {
            SqlXmlIndexModel index = new SqlXmlIndexModel(new ObjectModelName(Context.NameConverter), CRG);

            ApplyIndexProperties(index, reader, true);
            // Links the XML index to its primary index, named by the parent_index column, under
            // Index_PrimaryIndex.
            AddRef(index, DbObjectType.Index, "Index_PrimaryIndex", reader, "parent_index");

            string secondaryType = reader.Get<string>("secondary_type_desc", null);

            // An empty or absent secondary type leaves XmlIndexType at the model's default.
            if(!string.IsNullOrEmpty(secondaryType))
                index.XmlIndexType = secondaryType;

            return index;
        }

        /// <summary>
        /// The parameter hides the field of the same name, and the call in Read passes false, so
        /// that path reads no storage for columnstore indexes.
        /// </summary>
        protected SqlColumnstoreIndexModel CreateColumnstoreIndex(IDataReader reader, bool includePhysicalRelations)
        {
            SqlColumnstoreIndexModel index = new SqlColumnstoreIndexModel(new ObjectModelName(Context.NameConverter), CRG);
            // isExtIndex is false, so page and row lock options are not read for columnstore
            // indexes.
            ApplyIndexProperties(index, reader, false);
            // index_type 5 is treated as clustered and 6 as nonclustered.
            index.IsClustered = reader.GetByte(reader.GetOrdinal("index_type")) == 5;

            if (includePhysicalRelations)
            {
                index.Storage = ReadIndexPhysicalRelation(DbObjectType.FileGroup, "Storage", reader, "file_group");
                index.IsDefaultFileGroup = reader.Get<bool>("is_default_filegroup", false);
            }
            return index;
        }

        SqlSpatialIndexModel ReadSpatialIndex(IDataReader reader)
        {
            SqlSpatialIndexModel index = new SqlSpatialIndexModel(new ObjectModelName(Context.NameConverter), CRG);

            ApplyIndexProperties(index, reader, true);
            // Spatial storage is read whenever the server is not Azure, without checking
            // tableIndex.
            if (!IsSqlAzure())
            {
                index.Storage = ReadIndexPhysicalRelation(DbObjectType.FileGroup, "Storage", reader, "file_group");
                index.IsDefaultFileGroup = reader.Get<bool>("is_default_filegroup", false);
            }
            return index;
        }

        /// <summary>
        /// When a column gives no value, fill factor falls back to 0, the padding, duplicate-key
        /// and no-recompute flags to false, and both lock options to true. is_unique and name are
        /// required, because they are read directly.
        /// </summary>
        protected void ApplyIndexProperties(SqlIndexModel index, IDataReader reader, bool isExtIndex)
        {
            index.Name = reader.GetString(reader.GetOrdinal("name"));
            index.PadIndex = reader.Get<bool>("is_padded", false);
            index.Fillfactor = reader.Get<int>("fill_factor", 0);
            index.IgnoreDupKey = reader.Get<bool>("ignore_dup_key", false);
            index.StatisticsNoRecompute = reader.Get<bool>("is_statistic_no_recompute", false);
            index.IsUnique = reader.GetBoolean(reader.GetOrdinal("is_unique"));
            // is_disabled and the lock options exist only on 2005 and higher, and the lock options
            // are read only when isExtIndex is true.
            if(IsServer2005OrHigher())
            {
                index.IsDisabled = reader.Get<bool>("is_disabled", false);
                if(isExtIndex)
                {
                    index.AllowPageLocks = reader.Get<bool>("allow_page_locks", true);
                    index.AllowRowLocks = reader.Get<bool>("allow_row_locks", true);
                }
            }
        }

        protected SqlCheckConstraintModel CreateCheckConstraint(IDataReader reader)
        {
            SqlCheckConstraintModel constraint = new SqlCheckConstraintModel(new ObjectModelName(Context.NameConverter), CRG);
            constraint.Name = reader.GetString(reader.GetOrdinal("name"));
            constraint.IsSystemNamed = reader.GetBoolean(reader.GetOrdinal("is_system_named"));
            constraint.IsSystem = reader.Get<bool>("is_system", false);
            constraint.IsNotForReplication = reader.GetBoolean(reader.GetOrdinal("is_not_for_replication"));
            // The model stores the opposite of the catalog's is_disabled flag.
            constraint.Enabled = !reader.GetBoolean(reader.GetOrdinal("is_disabled"));
            // When is_not_trusted is NULL, IsNotTrusted keeps the model's default.
            if(!reader.IsDBNull(reader.GetOrdinal("is_not_trusted")))
                constraint.IsNotTrusted = reader.GetBoolean(reader.GetOrdinal("is_not_trusted"));

            string expr = reader.Get<string>("check_definition", string.Empty);
            // An absent definition becomes an empty string before it goes through ReduceRepeats
            // with '(' and ')'.
            constraint.LogicalExpression = Devart.SytaTor.RepeatsReducer.ReduceRepeats(expr, '(', ')');
            
            string colName = reader.Get<string>("column_name", null);
            // A column reference is added only when column_name is non-empty.
            if(!string.IsNullOrEmpty(colName))
                constraint.AddReference(CreateModelName(colName, DbObjectType.Column, "CheckConstraint_Column"));
            return constraint;
        }

        protected SqlDefaultConstraintModel CreateDefaultConstraint(IDataReader reader)
        {
            SqlDefaultConstraintModel constraint = new SqlDefaultConstraintModel(new ObjectModelName(Context.NameConverter), CRG);
            constraint.Name = reader.GetString(reader.GetOrdinal("name"));
            constraint.IsSystemNamed = reader.GetBoolean(reader.GetOrdinal("is_system_named"));
            constraint.IsSystem = reader.Get<bool>("is_system", false);

            string expr = reader.Get<string>("default_definition", string.Empty);
            constraint.Expression = Devart.SytaTor.RepeatsReducer.ReduceRepeats(expr, '(', ')');

            string colName = reader.Get<string>("column_name", null);
            if(!string.IsNullOrEmpty(colName))
                constraint.AddReference(CreateModelName(colName, DbObjectType.Column, "DefaultConstraint_Column"));
            return constraint;
        }

        /// <summary>
        /// When both placements are present, the filegroup wins: "FG1" with "PS1" gives a FileGroup
        /// reference to FG1. With neither present, storage is left unchanged and
        /// is_default_filegroup is not read.
        /// </summary>
        void ReadIndexStorage(IDataReader reader, IDataStorageModel storage)
        {
            string partitionScheme = reader.Get<string>("partition_scheme", null);
            string fileGroup = reader.Get<string>("file_group", null);
            bool hasPartition = !string.IsNullOrEmpty(partitionScheme);
            bool hasFileGroup = !string.IsNullOrEmpty(fileGroup);
            if(!(hasPartition || hasFileGroup))
                return;
            string name = (hasFileGroup ? fileGroup : partitionScheme);
            DbObjectType partType = hasFileGroup ? DbObjectType.FileGroup : DbObjectType.PartitionScheme;
            storage.Storage = CreateReferenceName(name, partType, null, null);
            storage.IsDefaultFileGroup = reader.Get<bool>("is_default_filegroup", false);
        }
    }
}
