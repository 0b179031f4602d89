using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Documenter.SqlServer;
using DbObjectReaders;
using ModelResolution;
using Permissions;

namespace ObjectPermissions
{
    /// <summary>
    /// Reads the permissions on schema-level objects and on their columns.
    /// </summary>
    internal class ObjectPermissionReader : PermissionReader
    {
        public ObjectPermissionReader()
            : base(DbObjectType.SchemaLevelObjects)
        {
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2005())
            {
                throw new NotSupportedException();
            }
            return Queries.SchemaLevelObjectsPermission;
        }

        protected override IDbObjectReference ReadTarget(IDataReader reader)
        {
            string schemaName = reader.GetString(reader.GetOrdinal("target_schema"));
            string name = reader.GetString(reader.GetOrdinal("target_name"));
            DbObjectType type = DbObjectReader.ToDbObjectType(reader.GetString(reader.GetOrdinal("target_type")), true);
            string column = reader.Get<string>("column_name", null);
            return column == null ? GetObjectReference(schemaName, name, type, "Target") : GetObjectReference(schemaName, name, column, DbObjectType.Column, "Target");
        }
    }
}
