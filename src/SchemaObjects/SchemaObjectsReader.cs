using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace SchemaObjects
{
    /// <summary>
    /// Marks the schemas SQL Server makes itself (guest, INFORMATION_SCHEMA, sys and the schemas
    /// of the fixed database roles) as system schemas.
    /// </summary>
    internal class SchemaObjectsReader : DbObjectReader
    {
        private IDescribeModelCollection schemas;
        private int position;

        public SchemaObjectsReader()
            : base("Schema Objects")
        {
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            schemas = Context.GetCollection(this, DbObjectType.Schema);
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2005())
            {
                throw new NotSupportedException();
            }
            return @"SELECT
  s.name
FROM sys.schemas AS s WITH(NOLOCK)
WHERE s.schema_id BETWEEN 2 AND 4 OR s.schema_id BETWEEN 16384 AND 16399
ORDER BY s.name";
        }

        public override void Read(IDataReader reader)
        {
            IDbObjectModel schema = ModelResolver.FindByName(schemas, reader.GetString(reader.GetOrdinal("name")), ref position);
            if (schema != null)
            {
                schema.IsSystem = true;
            }
        }
    }
}
