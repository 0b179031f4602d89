/*
 * Turns each row of the routes catalog into a route model. The service name, broker instance,
 * address and mirror address come from the row. The inherited Read then handles the model, after
 * which the system flag and, when present, the lifetime are set.
 */
using AuthorizableModels;
using Devart.SytaTor.DbObjectModels;
using System;
using System.Data;
using Devart.SytaTor.DbObjectModels.SqlServer;
using System.Runtime.CompilerServices;

namespace RoutesReport
{
    internal class RoutesReader : NamedFetcherBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RoutesReader() : base("Routes")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string parameter)
        {
            return "SELECT\r\n  r.route_id,\r\n  r.name,\r\n  r.remote_service_name,\r\n  r.broker_instance,\r\n  r.lifetime,\r\n  r.address,\r\n  r.mirror_address,\r\n  p.name AS owner\r\nFROM\r\n  sys.routes AS r WITH(NOLOCK)\r\nLEFT JOIN sys.database_principals as p WITH(NOLOCK)\r\n  ON p.principal_id = r.principal_id\r\nORDER BY\r\n  r.route_id";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader reader)
        {
            // The remote service name, broker instance and mirror address become null when the
            // column is NULL. The address is read without a null check.
            var model = new SqlRouteModel(new ObjectModelName(Context.NameConverter), GetLocation())
            {
                ServiceName = reader.IsDBNull(reader.GetOrdinal("remote_service_name")) ? null : reader.GetString(reader.GetOrdinal("remote_service_name")),
                BrokerInstance = reader.IsDBNull(reader.GetOrdinal("broker_instance")) ? null : reader.GetString(reader.GetOrdinal("broker_instance")),
                Address = reader.GetString(reader.GetOrdinal("address")),
                MirrorAddress = reader.IsDBNull(reader.GetOrdinal("mirror_address")) ? null : reader.GetString(reader.GetOrdinal("mirror_address"))
            };
            Read(model, reader);
            // Only a route named exactly "AutoCreatedLocal" is marked as system. This runs after
            // the inherited Read, because it compares model.Name.
            model.IsSystem = model.Name == "AutoCreatedLocal";
            // When lifetime is NULL, neither the property set nor Lifetime is written, so both
            // keep their defaults.
            if (!reader.IsDBNull(reader.GetOrdinal("lifetime")))
            {
                ((DbObjectModel) model).Properties.SetProperty<DateTime>(133, reader.GetDateTime(reader.GetOrdinal("lifetime")));
                // The same lifetime value is stored twice: in the generic property set just above
                // and in the typed Lifetime property.
                model.Lifetime = reader.GetDateTime(reader.GetOrdinal("lifetime"));
            }
        }
    }
}
