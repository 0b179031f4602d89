using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using DbObjectReaders;
using ModelResolution;

namespace Permissions
{
    /// <summary>
    /// Reads the permissions granted or denied on the objects of one permission class (schemas,
    /// principals, assemblies, keys, Service Broker objects, ...): one permission model per row
    /// under the database, with references to its grantee, its grantor and its target.
    /// </summary>
    internal class PermissionReader : DbObjectReader
    {
        /// <summary>
        /// The class of sys.database_permissions for each kind, the catalog view of its objects
        /// and that view's id column.
        /// </summary>
        private static readonly Dictionary<DbObjectType, string[]> Classes = new Dictionary<DbObjectType, string[]>
        {
            { DbObjectType.Schema, new[] { "3", "schemas", "schema_id" } },
            { DbObjectType.DatabasePrincipals, new[] { "4", "database_principals", "principal_id" } },
            { DbObjectType.Assembly, new[] { "5", "assemblies", "assembly_id" } },
            { DbObjectType.XmlSchemaCollection, new[] { "10", "xml_schema_collections", "xml_collection_id" } },
            { DbObjectType.MessageType, new[] { "15", "service_message_types", "message_type_id" } },
            { DbObjectType.Contract, new[] { "16", "service_contracts", "service_contract_id" } },
            { DbObjectType.Service, new[] { "17", "services", "service_id" } },
            { DbObjectType.RemoteServiceBinding, new[] { "18", "remote_service_bindings", "remote_service_binding_id" } },
            { DbObjectType.Route, new[] { "19", "routes", "route_id" } },
            { DbObjectType.FulltextCatalog, new[] { "23", "fulltext_catalogs", "fulltext_catalog_id" } },
            { DbObjectType.SymmetricKey, new[] { "24", "symmetric_keys", "symmetric_key_id" } },
            { DbObjectType.Certificate, new[] { "25", "certificates", "certificate_id" } },
            { DbObjectType.AsymmetricKey, new[] { "26", "asymmetric_keys", "asymmetric_key_id" } },
        };

        private static readonly Dictionary<string, string> States = new Dictionary<string, string>
        {
            { "G", "GRANT" }, { "D", "DENY" }, { "R", "REVOKE" }, { "W", "GRANT_WITH_GRANT_OPTION" },
        };

        protected readonly DbObjectType TargetType;

        public PermissionReader(DbObjectType targetType)
            : base("Permissions of " + DbObjectType.ToString(targetType, true))
        {
            TargetType = targetType;
        }

        public override string GetQuery(string database)
        {
            string[] permissionClass;
            if (!IsSqlServer2005() || !Classes.TryGetValue(TargetType, out permissionClass))
            {
                throw new NotSupportedException();
            }
            return Queries.Permission.Replace("#class_id#", permissionClass[0]).Replace("#view_name#", permissionClass[1]).Replace("#column_name#", permissionClass[2]);
        }

        public override void Read(IDataReader reader)
        {
            SqlPermissionModel model = new SqlPermissionModel(new ObjectModelName(Context.NameConverter), GetLocation());
            string state = reader.GetString(reader.GetOrdinal("state")).Trim();
            model.Permission = reader.GetString(reader.GetOrdinal("permission_name"));
            model.State = States.ContainsKey(state) ? States[state] : state;
            model.Name = model.State + " " + model.Permission;
            model.Grantee = CreateReference(reader.GetString(reader.GetOrdinal("grantee")), DbObjectType.DatabasePrincipals, "Grantee");
            string grantor = reader.Get<string>("owner_name", null);
            if (grantor != null)
            {
                model.Owner = CreateReference(grantor, DbObjectType.DatabasePrincipals, "Grantor");
            }
            model.Target = ReadTarget(reader);
            AddModel(model, DbObjectType.Database);
        }

        /// <summary>
        /// The object the permission is on.
        /// </summary>
        protected virtual IDbObjectReference ReadTarget(IDataReader reader)
        {
            return CreateReference(reader.GetString(reader.GetOrdinal("target_name")), TargetType, "Target");
        }
    }
}
