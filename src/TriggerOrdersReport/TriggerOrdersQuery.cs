/*
 * Loads the first/last firing order of DML triggers whose parent is a table or view, storing one
 * TriggerOrder per event in each trigger model's TriggerOrders dictionary. GetQuery picks its
 * query by server version. Before SQL Server 2005 it reads sysobjects with OBJECTPROPERTY flags,
 * one row per trigger. From 2005 on it reads sys.trigger_events, one row per trigger and event.
 * Read repeats the same version check, so it asks only for the columns the chosen query returns.
 */
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DbObjectReaders;
using ServerObjectLookup;

namespace TriggerOrdersReport
{
    internal class TriggerOrdersQuery : ServerObjectLookupBase
    {
        #region Constructor
        public TriggerOrdersQuery()
            : base(DbObjectType.Schema | DbObjectType.Trigger, "Triggers Order")
        {
        }
        #endregion

        #region Query class implementation
        public override string GetQuery(string schemaName)
        {
            // Both query texts share the {0} placeholder, filled with the type codes GetTypeString
            // gives for tables and views, so only triggers on those parents come back;
            // parent_class = 1 keeps the newer query to object-level triggers.
            return
                string.Format(!IsSQLServer2005OrHigher() ?
@"SELECT
  users.name AS schema_name,
  objects.name AS trigger_name,
  OBJECTPROPERTY(objects.id, 'ExecIsInsertTrigger')      as is_insert,
  OBJECTPROPERTY(objects.id, 'ExecIsUpdateTrigger')      as is_update,
  OBJECTPROPERTY(objects.id, 'ExecIsDeleteTrigger')      as is_delete,
  OBJECTPROPERTY(objects.id, 'ExecIsFirstInsertTrigger') as is_first_insert,
  OBJECTPROPERTY(objects.id, 'ExecIsLastInsertTrigger')  as is_last_insert,
  OBJECTPROPERTY(objects.id, 'ExecIsFirstUpdateTrigger') as is_first_update,
  OBJECTPROPERTY(objects.id, 'ExecIsLastUpdateTrigger')  as is_last_update,
  OBJECTPROPERTY(objects.id, 'ExecIsFirstDeleteTrigger') as is_first_delete,
  OBJECTPROPERTY(objects.id, 'ExecIsLastDeleteTrigger')  as is_last_delete
FROM dbo.sysobjects as objects WITH(NOLOCK)
  INNER JOIN dbo.sysusers AS users WITH(NOLOCK) ON objects.uid = users.uid
  INNER JOIN dbo.sysobjects AS owners WITH(NOLOCK) ON owners.id = objects.parent_obj
WHERE
  objects.type = 'TR' AND RTRIM(owners.type) IN ({0})
ORDER BY users.name, objects.name" :
@"SELECT
  schemas.name AS schema_name,
  triggers.name AS trigger_name,
  trigger_events.type_desc AS event_type,
  trigger_events.is_first AS is_first,
  trigger_events.is_last AS is_last
FROM sys.triggers as triggers
  INNER JOIN sys.trigger_events as trigger_events WITH(NOLOCK)
    ON triggers.object_id = trigger_events.object_id
  INNER JOIN sys.objects AS objects WITH(NOLOCK)
    ON objects.object_id = triggers.parent_id
  INNER JOIN sys.schemas AS schemas WITH(NOLOCK)
    ON schemas.schema_id = objects.schema_id
WHERE
  RTRIM(objects.type) IN ({0}) AND parent_class = 1
ORDER BY schemas.name, triggers.name", DbObjectReader.GetTypeString(DbObjectType.Table | DbObjectType.View));
        }

        public override void Read(IDataReader reader)
        {
            string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
            string parentName = reader.GetString(reader.GetOrdinal("trigger_name"));
            // In both queries the trigger_name column holds the trigger's own name, so the lookup
            // uses that name.
            var trigger = FindModel(parentName, schemaName) as SqlTriggerModel;
            if (trigger != null)
            {
                // TriggerEventsQuery also fills this dictionary, so it is created only when
                // missing and entries are set per key; entries for other events survive, and an
                // entry for the same event is overwritten.
                var dictionary = trigger.TriggerOrders;
                if (dictionary == null)
                {
                    trigger.TriggerOrders = dictionary = new System.Collections.Generic.Dictionary<SqlTriggerEvent, TriggerOrder>();
                }

                // On 2005 or later each row carries a single event, so one entry is written and
                // the return skips the legacy flag columns, which that query does not have.
                if (IsSQLServer2005OrHigher())
                {
                    var triggerEvent = SqlTriggerEvent.FromString(
                        reader.GetString(reader.GetOrdinal("event_type")));
                    dictionary[triggerEvent] = DbObjectReader.CreateTriggerOrder(reader, "is_first", "is_last");
                    return;
                }

                // A legacy row describes all three events at once, and each event the trigger
                // fires on gets its own entry; an insert-and-update trigger yields Insert and
                // Update keys but no Delete key.
                if (reader.GetBoolean(reader.GetOrdinal("is_insert")))
                {
                    dictionary[SqlTriggerEvent.Insert] =
                        DbObjectReader.CreateTriggerOrder(reader, "is_first_insert", "is_last_insert");
                }

                if (reader.GetBoolean(reader.GetOrdinal("is_update")))
                {
                    dictionary[SqlTriggerEvent.Update] =
                        DbObjectReader.CreateTriggerOrder(reader, "is_first_update", "is_last_update");
                }

                if (reader.GetBoolean(reader.GetOrdinal("is_delete")))
                {
                    dictionary[SqlTriggerEvent.Delete] =
                        DbObjectReader.CreateTriggerOrder(reader, "is_first_delete", "is_last_delete");
                }
            }
        }
        #endregion
    }
}
