using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace ClrObjects
{
    /// <summary>
    /// Adds to each assembly references to the procedures, functions, triggers and types its
    /// code implements.
    /// </summary>
    internal class ClrObjectsReader : DbObjectReader
    {
        private IDescribeModelCollection assemblies;
        private int position;

        public ClrObjectsReader()
            : base("CLR Objects")
        {
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            assemblies = Context.GetCollection(this, DbObjectType.Assembly);
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2005() || IsSqlAzure())
            {
                throw new NotSupportedException();
            }
            return @"SELECT
  a.name AS assembly_name,
  SCHEMA_NAME(o.schema_id) AS schema_name,
  o.name,
  RTRIM(o.type) AS type
FROM sys.assembly_modules AS am WITH(NOLOCK)
JOIN sys.objects AS o WITH(NOLOCK) ON o.object_id = am.object_id
JOIN sys.assemblies AS a WITH(NOLOCK) ON a.assembly_id = am.assembly_id
UNION ALL
SELECT
  a.name,
  SCHEMA_NAME(t.schema_id),
  t.name,
  'UDT'
FROM sys.assembly_types AS t WITH(NOLOCK)
JOIN sys.assemblies AS a WITH(NOLOCK) ON a.assembly_id = t.assembly_id
ORDER BY assembly_name, schema_name, name";
        }

        public override void Read(IDataReader reader)
        {
            IDbObjectModel assembly = ModelResolver.FindByName(assemblies, reader.GetString(reader.GetOrdinal("assembly_name")), ref position);
            if (assembly != null)
            {
                string type = reader.GetString(reader.GetOrdinal("type"));
                assembly.AddReference(GetObjectReference(reader.GetString(reader.GetOrdinal("schema_name")), reader.GetString(reader.GetOrdinal("name")),
                    type == "UDT" ? DbObjectType.ClrDataType : ToDbObjectType(type, true), "ClrObject"));
            }
        }
    }
}
