/*
 * Records role membership as references from each role model to its member principals, either at
 * server level or at database level, as chosen in the constructor. BeforeFetch loads the role
 * collections for that level. GetQuery picks one of three queries, all returning role_name,
 * member_name and member_type sorted by role and then member. Read resolves the role in the
 * matching collection and adds a "RoleMember" reference naming the member. BeforeFetch must run
 * before Read, because Read searches the collections that BeforeFetch fills.
 */
using DbObjectReaders;
using ModelResolution;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.Repository;
using System.Data;
using System.Runtime.CompilerServices;

namespace RoleMembersReport
{
    internal class RoleMembersReader : DbObjectReader
    {
        /// <summary>
        /// Set once in the constructor. It decides which collections BeforeFetch loads, which query
        /// GetQuery returns and which lookup branch Read takes.
        /// </summary>
        private bool isServerLevel;
        private IDescribeModelCollection applicationRoles;
        private IDescribeModelCollection databaseRoles;
        private IDescribeModelCollection serverRoles;
        /// <summary>
        /// Search positions for ModelResolver.FindByName, which receives them by ref. There is one
        /// per collection, so a position updated for one collection is never passed along with
        /// another.
        /// </summary>
        private int applicationRoleIndex;
        private int databaseRoleIndex;
        private int serverRoleIndex;
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RoleMembersReader(bool isServerLevel) : base("Role Members")
        {
            this.isServerLevel = isServerLevel;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void BeforeFetch()
        {
            // At server level the database and application role collections stay null; at database
            // level the server role collection does. Read only searches the collections loaded for
            // its level.
            if (isServerLevel)
            {
                serverRoles = Context.GetCollection(this, DbObjectType.ServerRole);
            }
            else
            {
                databaseRoles = Context.GetCollection(this, DbObjectType.DatabaseRole);
                applicationRoles = Context.GetCollection(this, DbObjectType.ApplicationRole);
            }
            base.BeforeFetch();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string parameter)
        {
            if (isServerLevel)
            {
                return "SELECT\r\n  p.name AS role_name,\r\n  dp.name AS member_name,\r\n  p.type AS role_type,\r\n  dp.type AS member_type\r\nFROM sys.server_role_members AS srm  WITH (NOLOCK)\r\nINNER JOIN sys.server_principals AS p WITH (NOLOCK) ON srm.role_principal_id = p.principal_id\r\nINNER JOIN sys.server_principals AS dp WITH (NOLOCK) ON srm.member_principal_id = dp.principal_id\r\nORDER BY \r\n  p.name, \r\n  dp.name";
            }
            // With catalog views, is_application is computed as 1 for principals of type 'A' and 0
            // for the rest. RTRIM strips the padding from the type code.
            if (IsCatalogViewsSupported())
            {
                return "SELECT\r\n  p.name AS role_name,\r\n  dp.name AS member_name,\r\n  p.type AS role_type,\r\n  dp.type AS member_type,\r\n  CASE WHEN RTRIM(p.type) = 'A' THEN 1 ELSE 0 END AS is_application\r\nFROM sys.database_role_members AS srm  WITH (NOLOCK)\r\nINNER JOIN sys.database_principals AS p WITH (NOLOCK) ON srm.role_principal_id = p.principal_id\r\nINNER JOIN sys.database_principals AS dp WITH (NOLOCK) ON srm.member_principal_id = dp.principal_id\r\nORDER BY \r\n  p.name, \r\n  dp.name";
            }
            // This fallback for servers without catalog views builds the type letters from
            // sysusers flag columns. The first matching WHEN wins, so a row with both isntgroup
            // and isntuser set gets 'G', and a row with no flag set gets NULL. Here is_application
            // is the raw isapprole value.
            return "SELECT\r\n  su1.name AS role_name\r\n ,su2.name AS member_name\r\n ,CASE\r\n    WHEN su1.isntgroup = 1 THEN 'G'\r\n    WHEN su1.isntuser = 1 THEN 'U'\r\n    WHEN su1.issqluser = 1 THEN 'S'\r\n    WHEN su1.issqlrole = 1 THEN 'R'\r\n    WHEN su1.isapprole = 1 THEN 'A'\r\n  END AS role_type\r\n ,CASE\r\n    WHEN su2.isntgroup = 1 THEN 'G'\r\n    WHEN su2.isntuser = 1 THEN 'U'\r\n    WHEN su2.issqluser = 1 THEN 'S'\r\n    WHEN su2.issqlrole = 1 THEN 'R'\r\n    WHEN su2.isapprole = 1 THEN 'A'\r\n  END AS member_type\r\n ,su1.isapprole AS is_application\r\nFROM dbo.sysmembers AS m WITH (NOLOCK)\r\nINNER JOIN dbo.sysusers AS su1 WITH (NOLOCK)\r\n  ON su1.uid = m.groupuid\r\nINNER JOIN dbo.sysusers AS su2 WITH (NOLOCK)\r\n  ON su2.uid = m.memberuid\r\nORDER BY su1.name, su2.name";
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader reader)
        {
            IDbObjectModel role;
            string roleName = reader.GetString(reader.GetOrdinal("role_name"));
            if (isServerLevel)
            {
                // The server query has no is_application column, so the level check must come
                // before that column is read.
                role = ModelResolver.FindByName(serverRoles, roleName, ref serverRoleIndex);
            }
            else if (System.Convert.ToInt32(reader.GetValue(reader.GetOrdinal("is_application"))) != 0)
            {
                role = ModelResolver.FindByName(applicationRoles, roleName, ref applicationRoleIndex);
            }
            else
            {
                role = ModelResolver.FindByName(databaseRoles, roleName, ref databaseRoleIndex);
            }
            // GetPrincipalType maps the member's type letter to an object type, so the reference
            // can point at a user, group or role.
            role.AddReference(CreateReference(reader.GetString(reader.GetOrdinal("member_name")), DbObjectReader.GetPrincipalType(reader.GetString(reader.GetOrdinal("member_type"))), "RoleMember"));
        }
    }
}
