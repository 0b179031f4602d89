/*
 * Reads the events that fire database-level triggers (parent_class = 0) and merges each one into
 * its trigger model, as a flag in ExecutionEvents and as a first/last entry in TriggerOrders.
 * GetQuery returns a DISTINCT query sorted by trigger and event when IsValidServer holds.
 * Otherwise it returns a plain query on SQL Server 2005 or later, and throws NotSupportedException
 * below that. Read runs once per row, so a trigger with several events is updated over several
 * calls.
 */
using System;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DbObjectReaders;
using ParentTypeLookup;

namespace TriggerEventsReport
{
    internal class TriggerEventsQuery : ParentTypeLookupBase
    {
        #region Constructor
        public TriggerEventsQuery()
            : base("Triggers Events", DbObjectType.Trigger | DbObjectType.Database)
        {
        }
        #endregion

        #region ObjectBasedQueryProvider Methods
        public override string GetQuery(string objectName)
        {
            if (IsValidServer())
            {
                return
@"SELECT DISTINCT
  e.type_desc as type_desc,
  t.name AS trigger_name,
  e.is_first,
  e.is_last
FROM sys.trigger_events AS e WITH(NOLOCK)
  LEFT JOIN sys.triggers AS t WITH(NOLOCK) ON t.object_id = e.object_id
WHERE parent_class = 0
ORDER BY trigger_name, type_desc";
            }

            if (IsSQLServer2005OrHigher())
            {
                return
@"SELECT
  e.type_desc,
  t.name AS trigger_name,
  e.is_first,
  e.is_last
FROM sys.trigger_events AS e WITH(NOLOCK)
  LEFT JOIN sys.triggers AS t WITH(NOLOCK) ON t.object_id = e.object_id
WHERE parent_class = 0
ORDER BY trigger_name";
            }

            throw new NotSupportedException();
        }

        public override void Read(IDataReader reader)
        {
            var triggerName = reader.GetString(reader.GetOrdinal("trigger_name"));
            // Database-level triggers are found by name under the database name rather than a
            // schema; rows whose trigger has no model are skipped.
            var trigger = FindModel(triggerName, Context.GetDatabaseName())
                as SqlTriggerModel;
            if (trigger != null)
            {
                var triggerEvent = SqlTriggerEvent.FromString(
                    reader.GetString(reader.GetOrdinal("type_desc")));
                // OR-ing keeps the events gathered from earlier rows; for example, an Insert row
                // followed by an Update row leaves both flags set.
                var events = (SqlTriggerEvent)trigger.ExecutionEvents;
                events |= triggerEvent;
                trigger.ExecutionEvents = events;
                var dictionary = trigger.TriggerOrders;
                if (dictionary == null)
                {
                    trigger.TriggerOrders = dictionary = new System.Collections.Generic.Dictionary<SqlTriggerEvent, TriggerOrder>();
                }
                dictionary[triggerEvent] = DbObjectReader.CreateTriggerOrder(reader, "is_first", "is_last");
            }
        }
        #endregion
    }
}
