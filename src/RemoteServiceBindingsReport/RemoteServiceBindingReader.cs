/*
 * Reads remote service bindings and turns each row into a remote service binding model. GetQuery
 * supplies a single fixed query. Read runs once per row: it builds the model with its anonymous
 * flag and service name, adds a reference to the remote principal as a user, and then passes the
 * model and the row to the inherited Read overload. Read does not touch the name or owner columns
 * itself.
 */
using AuthorizableModels;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using System.Data;
using Devart.SytaTor.DbObjectModels.SqlServer;
using System.Runtime.CompilerServices;

namespace RemoteServiceBindingsReport
{
    internal class RemoteServiceBindingReader : NamedFetcherBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RemoteServiceBindingReader() : base("Remote Service Bindings")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string parameter)
        {
            // Both principal joins are LEFT JOINs, so a binding keeps its row even when a
            // principal id has no match; that column then comes back null. Only bindings with an
            // id above 65535 are returned, ordered by that id.
            return "SELECT\r\n  rsb.name,\r\n  rsb.remote_service_name,\r\n  rsb.is_anonymous_on,\r\n  p1.name AS owner,\r\n  p2.name AS remote_principal_name\r\nFROM sys.remote_service_bindings AS rsb WITH(NOLOCK)\r\nLEFT JOIN sys.database_principals as p1 WITH(NOLOCK)\r\n  ON p1.principal_id = rsb.principal_id\r\nLEFT JOIN sys.database_principals as p2 WITH(NOLOCK)\r\n  ON p2.principal_id = rsb.remote_principal_id\r\nWHERE rsb.remote_service_binding_id > 65535\r\nORDER BY rsb.remote_service_binding_id";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader reader)
        {
            // The anonymous flag and the service name come straight from the row. The model gets a
            // fresh name object built from the context's name converter and the current location.
            var model = new SqlRemoteServiceBindingModel(new ObjectModelName(Context.NameConverter), GetLocation())
            {
                IsAnonymous = reader.GetBoolean(reader.GetOrdinal("is_anonymous_on")),
                Service = reader.GetString(reader.GetOrdinal("remote_service_name"))
            };
            ((DbObjectModel) model).AddReference(CreateLocatedReference(reader.GetString(reader.GetOrdinal("remote_principal_name")), DbObjectType.User, "User", GetLocation()));
            // The inherited overload receives the model only after the remote principal reference
            // is in place.
            Read(model, reader);
        }
    }
}
