using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using DbObjectReaders;
using ModelResolution;

namespace Roles
{
    /// <summary>
    /// Reads the event notifications of the server or of the database, under the server or the
    /// database; the events reader registered below it adds the events each one listens to.
    /// </summary>
    internal class RoleReader : DbObjectReader
    {
        private const byte OwnerPropertyKey = 132;
        private readonly bool serverLevel;

        public RoleReader(bool serverLevel)
            : base(DbObjectType.ToString(serverLevel ? DbObjectType.Server : DbObjectType.Database, true) + " Event Notifications")
        {
            this.serverLevel = serverLevel;
        }

        public override string GetQuery(string database)
        {
            if (!IsSqlAzure() && IsSqlServer2005())
            {
                return serverLevel ? Queries.ServerEventNotification : Queries.DatabaseEventNotification;
            }
            throw new NotSupportedException();
        }

        public override void Read(IDataReader reader)
        {
            SqlEventNotificationModel model = new SqlEventNotificationModel(new ObjectModelName(Context.NameConverter), GetLocation());
            model.Name = reader.GetString(reader.GetOrdinal("name"));
            model.BrokerService = reader.Get<string>("service_name", null);
            model.BrokerInstance = reader.Get<string>("broker_instance", null);
            model.WithFanIn = reader.Get("Fan_in", false);
            model.Properties.SetProperty(OwnerPropertyKey, reader.Get<string>("owner", null));
            AddModel(model, serverLevel ? DbObjectType.Server : DbObjectType.Database);
        }
    }
}
