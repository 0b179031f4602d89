/*
 * Builds one model per row of the roles query: an application role model or a database role model,
 * depending on is_application. GetQuery returns a catalog-view query or a fallback over sysusers;
 * both return the same column names. Read gives application roles a default schema and database
 * roles an owner reference. Each model then goes through the inherited Read before IsSystem is
 * set.
 */
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DatabaseObjectModels;
using ModelResolution;
using System.Data;
using System.Runtime.CompilerServices;

namespace RolesReport
{
    internal class RolesReader : ExtendedPropertyLoaderBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RolesReader() : base("Roles")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string parameter)
        {
            if (!IsCatalogViewsSupported())
            {
                // The fallback returns a NULL default schema and a fixed-role flag of 0. On such
                // servers, IsSystem for database roles therefore depends only on the "public" name
                // check in Read. The inner join on altuid drops roles whose owner row is missing.
                return "SELECT\r\n  rl.name AS name,\r\n  NULL AS default_schema_name,\r\n  CAST(0 AS bit) AS is_fixed_role,\r\n  ou.name AS principal_name,\r\n  rl.isapprole AS is_application\r\nFROM dbo.sysusers AS rl WITH (NOLOCK)\r\n  INNER JOIN dbo.sysusers ou WITH (NOLOCK) ON ou.uid = rl.altuid\r\nWHERE rl.issqlrole = 1 OR rl.isapprole = 1\r\nORDER BY rl.name";
            }
            return "SELECT\r\n  p.name AS name,\r\n  p.default_schema_name AS default_schema_name,\r\n  p.is_fixed_role,\r\n  owners.name AS principal_name,\r\n  CASE WHEN RTRIM(p.type) = 'A' THEN 1 ELSE 0 END AS is_application\r\nFROM sys.database_principals p WITH(NOLOCK)\r\n  LEFT JOIN sys.database_principals AS owners WITH(NOLOCK) ON p.owning_principal_id = owners.principal_id\r\nWHERE RTRIM(p.type) in ('R', 'A')\r\nORDER BY p.name";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader reader)
        {
            bool isApplication = reader.GetBoolean(reader.GetOrdinal("is_application"));
            ObjectModelName name = new ObjectModelName(Context.NameConverter);
            SqlApplicationRoleModel applicationRole;
            if (isApplication)
            {
                applicationRole = new SqlApplicationRoleModel(name, GetLocation());
                // A null default_schema_name becomes an empty string before it reaches
                // SetDefaultSchema.
                SetDefaultSchema(applicationRole, ModelResolver.GetValueOrDefault<string>(reader, "default_schema_name", string.Empty));
                Read(applicationRole, reader);
                applicationRole.IsSystem = reader.GetBoolean(reader.GetOrdinal("is_fixed_role"));
                return;
            }
            SqlDatabaseRoleModel databaseRole = new SqlDatabaseRoleModel(name, GetLocation());
            // A null principal_name stays null, and SetOwner then leaves Owner unset.
            SetOwner(databaseRole, ModelResolver.GetValueOrDefault<string>(reader, "principal_name", null));
            Read(databaseRole, reader);
            // The name is compared only after the inherited Read has run. The role named "public"
            // counts as system even when is_fixed_role is 0.
            databaseRole.IsSystem = reader.GetBoolean(reader.GetOrdinal("is_fixed_role")) || string.Equals(databaseRole.Name, "public");
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SetOwner(SqlDatabaseRoleModel role, string ownerName)
        {
            if (!string.IsNullOrEmpty(ownerName))
            {
                // The type flags are combined, so the owner reference can match a user, a database
                // role or an application role.
                role.Owner = CreateReference(ownerName, DbObjectType.User | DbObjectType.DatabaseRole | DbObjectType.ApplicationRole, null);
            }
        }
    }
}
