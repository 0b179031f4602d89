using System;
using Devart.SytaTor;
using Devart.SytaTor.Documenter.SqlServer;
using Permissions;

namespace DatabasePermissions
{
    /// <summary>
    /// Reads the permissions on the database itself.
    /// </summary>
    internal class DatabasePermissionReader : PermissionReader
    {
        public DatabasePermissionReader()
            : base(DbObjectType.Database)
        {
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlServer2005())
            {
                throw new NotSupportedException();
            }
            return Queries.DatabasePermission;
        }

        /// <summary>
        /// The target is the database the permissions are read in.
        /// </summary>
        protected override IDbObjectReference ReadTarget(System.Data.IDataReader reader)
        {
            return CreateReference(Context.GetDatabaseName(), DbObjectType.Database, "Target");
        }
    }
}
