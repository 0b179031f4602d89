/*
 * Links already-described partition scheme models to the filegroups they map onto. BeforeFetch
 * loads the partition scheme collection, which Read needs. The query returns one row per scheme
 * and destination data space, ordered by scheme name. Read finds each scheme through a
 * forward-moving cursor and adds a filegroup reference.
 */
using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace PartitionSchemeFilegroups
{
    class PartitionSchemeFilegroupsReader : DbObjectReader
    {
        public PartitionSchemeFilegroupsReader()
            : base("Partition Scheme Filegroups")
        {
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            this._partitionSchemeCollection = Context.GetCollection(this, DbObjectType.PartitionScheme);
        }

        public override string GetQuery(string queryModifier)
        {
            if (IsServerVersionSupported())
            {
                // Each destination data space of a scheme gives its own row, so a scheme spread
                // over three filegroups appears three times in a row.
                return @"SELECT
  ps.name,
  dataSpaces.name as filegroupName
FROM sys.partition_schemes schemas WITH (NOLOCK)
LEFT JOIN sys.destination_data_spaces data_spaces WITH (NOLOCK) ON data_spaces.partition_scheme_id = schemas.data_space_id
LEFT JOIN sys.data_spaces dataSpaces WITH (NOLOCK) ON dataSpaces.data_space_id=data_spaces.data_space_id
LEFT JOIN sys.partition_schemes AS ps ON schemas.data_space_id = ps.data_space_id
ORDER BY schemas.name";
            }
            
            throw new NotSupportedException();
        }

        public override void Read(IDataReader reader)
        {
            // Repeated scheme names resolve from the cursor's current position, which works
            // because the rows are grouped by scheme.
            var model = ModelResolver.GetModel(this._partitionSchemeCollection, reader.GetString(reader.GetOrdinal("name")), ref this._position);
            // The filegroup reference is built from the filegroup name alone.
            model.AddReference(GetObjectReference(reader.GetString(reader.GetOrdinal("filegroupName")), DbObjectType.FileGroup, null));
        }

        /// <summary>
        /// Search cursor shared across all rows; it starts at zero.
        /// </summary>
        int _position;
        private IDescribeModelCollection _partitionSchemeCollection;
    }
}
