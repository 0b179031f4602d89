using System;
using System.Data;
using System.Data.Common;

using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;


namespace Sql.EventNotifications {
  /// <summary>
  /// Collects event types per event notification, at either server or database scope depending on
  /// the flag.
  /// </summary>
  internal class EventNotificationReader : DbObjectReader {
    private IDescribeModelCollection collection;
    private int position;
    private bool Server;

    public EventNotificationReader(bool server) : 
      base(DbObjectType.ToString(server ? DbObjectType.Server : DbObjectType.Database, true) + " Event Notification Events") {
      Server = server;
    }

    /// <summary>
    /// The target collection depends on scope, so it is resolved before any row is read.
    /// </summary>
    public override void BeforeFetch() {
      base.BeforeFetch();
      collection = Context.GetCollection(this, DbObjectType.EventNotification | (Server? DbObjectType.Server: DbObjectType.Database));
    }

    public override string GetQuery(string orderBy) {
      // Azure and servers older than 2005 are not supported.
      if (!IsSqlAzure() && IsSqlServer2005()) {
        if (!Server) {
          // The LEFT JOIN rows with no matching notification are filtered out, as in the server
          // query.
          return @"SELECT
  e.object_id,
  en.name,
  en.object_id as obj_id,
  e.type_desc
FROM sys.events AS e WITH(NOLOCK)
LEFT JOIN sys.event_notifications AS en WITH(NOLOCK)
  ON en.object_id = e.object_id
WHERE e.is_trigger_event = 0 AND en.object_id IS NOT NULL
ORDER BY obj_id";
        }
        else {
          return @"SELECT 
  e.object_id,
  en.name,
  en.object_id as obj_id,
  e.type_desc
FROM sys.server_events e 
LEFT JOIN sys.server_event_notifications en
  ON e.object_id = en.object_id
WHERE en.object_id IS NOT NULL
ORDER BY obj_id";
        }
      }

      throw new NotSupportedException();
    }

    public override void Read(IDataReader reader) {
      // Rows are ordered by obj_id, so one notification's events come one after another. position is
      // carried between calls so AddCacheModel can reuse the last model for a repeat name and not
      // add a duplicate.
      SqlEventNotificationModel model = (SqlEventNotificationModel)ModelResolver.AddCacheModel(collection, reader.GetString(reader.GetOrdinal("name")), ref position);

      model.Events.Add(reader.GetString(reader.GetOrdinal("type_desc")));
    }
  }
}
