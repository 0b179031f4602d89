using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.Documenter.SqlServer;
using Permissions;

namespace TypePermissions
{
    /// <summary>
    /// Reads the permissions on user-defined data types and table types.
    /// </summary>
    internal class TypePermissionReader : PermissionReader
    {
        public TypePermissionReader()
            : base(DbObjectType.AllDataTypes)
        {
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2005())
            {
                throw new NotSupportedException();
            }
            return Queries.TypesPermission;
        }

        protected override IDbObjectReference ReadTarget(IDataReader reader)
        {
            return GetObjectReference(reader.GetString(reader.GetOrdinal("schema_name")), reader.GetString(reader.GetOrdinal("target_name")), TargetType, "Target");
        }
    }
}
