using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace ProcedureDependencies
{
    /// <summary>
    /// Adds to each procedure references to the objects its body names (SQL Server 2008 and
    /// later), in the Dependency role; a name without a schema is looked for in the procedure's
    /// schema.
    /// </summary>
    internal class ProcedureDependenciesLoader : DbObjectReader
    {
        private IDescribeModelCollection procedures;
        private int position;

        public ProcedureDependenciesLoader()
            : base("Procedure Dependencies")
        {
        }

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            procedures = Context.GetCollection(this, DbObjectType.Procedure);
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2008())
            {
                throw new NotSupportedException();
            }
            return @"SELECT
  SCHEMA_NAME(p.schema_id) AS schema_name,
  p.name AS procedure_name,
  COALESCE(d.referenced_schema_name, SCHEMA_NAME(p.schema_id)) AS referenced_schema_name,
  d.referenced_entity_name
FROM sys.sql_expression_dependencies AS d WITH(NOLOCK)
JOIN sys.procedures AS p WITH(NOLOCK) ON p.object_id = d.referencing_id
WHERE d.referencing_class = 1 AND d.referenced_database_name IS NULL AND d.referenced_server_name IS NULL
ORDER BY schema_name, procedure_name";
        }

        public override void Read(IDataReader reader)
        {
            IDbObjectModel procedure = ModelResolver.GetSchemaModel(procedures, reader.GetString(reader.GetOrdinal("schema_name")),
                reader.GetString(reader.GetOrdinal("procedure_name")), ref position);
            if (procedure != null)
            {
                procedure.AddReference(GetObjectReference(reader.GetString(reader.GetOrdinal("referenced_schema_name")),
                    reader.GetString(reader.GetOrdinal("referenced_entity_name")), DbObjectType.SchemaLevelObjects, "Dependency"));
            }
        }
    }
}
