/*
 * Reads DML triggers on tables and views (parent_class = 1), one SqlTriggerModel per row. Each
 * model is linked to the object it fires on and attached to that object's schema. GetQuery picks
 * one of three queries: system tables before SQL Server 2005, Azure catalog views, or 2005+
 * catalog views with CLR assembly data. All three leave a {0} placeholder for the parent object
 * type codes. Read fills the shared fields through FillTriggerModel, then adds the target
 * reference, the object_id property and the insert, update and delete event flags.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using SchemaScopedReport;
using ModelResolution;
using SqlServer.ViewMetadata;

namespace Sql.DmlTriggers {

  internal class DmlTriggerReader : MetadataLoaderBase {

    public DmlTriggerReader() : base("DML Triggers") {
    }

    public override string GetQuery(string orderBy) {
      // The pre-2005 query has no catalog views. Dates, definition and execute_as come back as
      // NULL, parent_class is fixed at 1, and each flag comes from OBJECTPROPERTY.
      // uses_quoted_identifier falls back to 1 when OBJECTPROPERTYEX gives NULL. Parent objects
      // must have status > 0. The syscomments join keeps only colid 1, so each trigger yields one
      // row.
      string s = !IsSqlServer2005() ?
@"SELECT
  st.name AS schema_name,
  t.name AS trigger_name,
  po.name AS parent_object_name,
  po.type AS parent_object_type,
  t.parent_obj AS parent_id,
  NULL AS create_date,
  NULL AS modify_date,
  t.id AS object_id,
  CAST(1 AS tinyint) AS parent_class,
  t.type,
  NULL AS trigger_definition,
  NULL AS execute_as,
  OBJECTPROPERTY(t.id, 'ExecIsTriggerDisabled') AS is_disabled,
  OBJECTPROPERTY(t.id, 'ExecIsTriggerNotForRepl') AS is_not_for_replication,
  OBJECTPROPERTY(t.id, 'ExecIsInsteadOfTrigger') AS is_instead_of_trigger,
  OBJECTPROPERTY(t.id, 'ExecIsDeleteTrigger') AS del_event,
  OBJECTPROPERTY(t.id, 'ExecIsInsertTrigger') AS ins_event,
  OBJECTPROPERTY(t.id, 'ExecIsUpdateTrigger') AS upd_event,
  OBJECTPROPERTY(t.id, 'ExecIsAfterTrigger') AS after_tr,
  OBJECTPROPERTY(t.id, 'IsEncrypted') AS encrypted,
  CAST(COALESCE(OBJECTPROPERTYEX(t.id, 'IsQuotedIdentOn'),1) AS bit) AS uses_quoted_identifier,
  CAST(OBJECTPROPERTY(t.id, 'ExecIsAnsiNullsOn') AS bit) AS uses_ansi_nulls,
  t.uid AS principal_id
FROM dbo.sysobjects AS t WITH(NOLOCK)
  INNER JOIN dbo.sysusers AS st WITH(NOLOCK) ON t.uid = st.uid
  INNER JOIN (SELECT * FROM dbo.sysobjects WITH(NOLOCK) 
              WHERE RTRIM(type) IN ({0}) AND status > 0
    ) AS po
    ON po.id = t.parent_obj
  LEFT JOIN (SELECT id, CAST(text AS varchar(4000)) AS text, colid FROM dbo.syscomments WHERE colid = 1) AS c ON t.id = c.id
WHERE t.type = 'TR'
ORDER BY st.name, t.name, c.colid" : 
(IsSqlAzure() ?
@"SELECT
  schemas.name AS schema_name,
  triggers.name AS trigger_name,
  objects.name AS parent_object_name,
  RTRIM(objects.type) AS parent_object_type,
  triggers.parent_id AS parent_id,
  triggers.create_date AS create_date,
  triggers.modify_date AS modify_date,
  triggers.parent_class AS parent_class,
  triggers.object_id,
  RTRIM(triggers.type) AS type,
  CASE WHEN triggers.type = 'TR' THEN sql_modules.definition ELSE NULL END AS trigger_definition,
--  COALESCE(OBJECTPROPERTY(triggers.object_id, 'IsEncrypted'), CAST(0 AS bit)) encrypted,
  CASE WHEN triggers.type = 'TR' AND sql_modules.definition IS NULL THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END AS encrypted, 
  NULL AS assembly_name,
  sql_modules.execute_as_principal_id,
  sql_modules.uses_quoted_identifier AS uses_quoted_identifier,
  sql_modules.uses_ansi_nulls AS uses_ansi_nulls,
  triggers.is_disabled AS is_disabled,
  triggers.is_instead_of_trigger AS is_instead_of_trigger,
  triggers.is_not_for_replication AS is_not_for_replication,
  principals.name AS execute_as,
  OBJECTPROPERTY(triggers.object_id, 'ExecIsDeleteTrigger') AS del_event,
  OBJECTPROPERTY(triggers.object_id, 'ExecIsInsertTrigger') AS ins_event,
  OBJECTPROPERTY(triggers.object_id, 'ExecIsUpdateTrigger') AS upd_event,
  OBJECTPROPERTY(triggers.object_id, 'ExecIsAfterTrigger') AS after_tr,
  objects.principal_id AS principal_id
FROM sys.triggers AS triggers WITH(NOLOCK)
  INNER JOIN sys.objects AS objects WITH(NOLOCK) ON objects.object_id = triggers.parent_id
  INNER JOIN sys.schemas AS schemas WITH(NOLOCK) ON schemas.schema_id = objects.schema_id
  LEFT JOIN sys.sql_modules AS sql_modules WITH(NOLOCK) ON sql_modules.object_id = triggers.object_id
  LEFT JOIN sys.database_principals AS principals WITH(NOLOCK) ON principals.principal_id = sql_modules.execute_as_principal_id
WHERE RTRIM(objects.type) IN ({0}) AND parent_class = 1
ORDER BY schema_name, trigger_name"
  :
@"SELECT
      SCHEMA_NAME(o.schema_id) AS schema_name
    , t.name AS trigger_name
    , o.name AS parent_object_name
    , RTRIM(o.type) AS parent_object_type
    , t.parent_id
    , t.create_date
    , t.modify_date
    , t.parent_class
    , t.type
    , t.object_id
    , sm.definition AS trigger_definition
    , CAST(CASE WHEN sm.definition IS NULL THEN 1 ELSE 0 END AS BIT) AS encrypted
    , am.assembly_class
    , am.assembly_method
    , a.name AS assembly_name
    , isnull(am.execute_as_principal_id, sm.execute_as_principal_id) AS execute_as_principal_id
    , sm.uses_quoted_identifier
    , sm.uses_ansi_nulls
    , t.is_disabled
    , t.is_instead_of_trigger
    , t.is_not_for_replication
    , p.name AS execute_as
    , OBJECTPROPERTY(t.object_id, 'ExecIsDeleteTrigger') AS del_event
    , OBJECTPROPERTY(t.object_id, 'ExecIsInsertTrigger') AS ins_event
    , OBJECTPROPERTY(t.object_id, 'ExecIsUpdateTrigger') AS upd_event
    , OBJECTPROPERTY(t.object_id, 'ExecIsAfterTrigger') AS after_tr
    , o.principal_id
FROM sys.triggers t WITH(NOLOCK)
JOIN sys.objects o WITH(NOLOCK) ON o.object_id = t.parent_id
LEFT JOIN sys.sql_modules sm WITH(NOLOCK) ON sm.object_id = t.object_id AND t.type = 'TR' 
LEFT JOIN sys.assembly_modules am WITH(NOLOCK) ON am.object_id = t.object_id AND t.type = 'TA'
LEFT JOIN sys.assemblies a WITH(NOLOCK) ON a.assembly_id = am.assembly_id
LEFT JOIN sys.database_principals p WITH(NOLOCK) ON p.principal_id = am.execute_as_principal_id OR p.principal_id = sm.execute_as_principal_id
WHERE RTRIM(o.type) IN ({0}) AND parent_class = 1
ORDER BY schema_name, trigger_name");

      // The chosen query is passed through String.Format, so any literal brace added to the SQL
      // text must be doubled or Format will throw. {0} becomes the type codes for tables and
      // views.
      return String.Format(s, DbObjectReader.GetSysTypes(DbObjectType.Table | DbObjectType.View));
    }

    public override void Read(IDataReader reader) {
      // GetString needs a non-null schema_name. All three queries produce one from an inner join
      // or from SCHEMA_NAME.
      string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
      SqlTriggerModel model = new SqlTriggerModel(new ObjectModelName(this.Context.NameConverter), this.GetNextId());

      FillTriggerModel(model, reader, Cache);

      string parentName = reader.GetString(reader.GetOrdinal("parent_object_name"));
      // The parent's type code from the row is turned back into a DbObjectType, so
      // GetModelReference can tell a table target from a view target with the same schema and
      // name.
      DbObjectType parentType = DbObjectReader.ParseSysType(reader.GetString(reader.GetOrdinal("parent_object_type")), true);
      model.Target = GetModelReference(schemaName, parentName, parentType, "TargetObject");
      // This is the same object_id property and -1 default used by the DDL trigger reader.
      model.Properties.SetProperty<long>(ViewMetadataLoader.ObjectIdPropertyKey, ModelResolver.GetValueOrDefault<int>(reader, "object_id", -1));
      // Event flags are OR-ed onto whatever ExecutionEvents already holds, cast to SqlTriggerEvent
      // for the bit operations. A flag is added only when its column equals exactly 1, and a
      // missing value defaults to 0 and adds nothing. For example, ins_event = 1, upd_event = 1
      // and del_event = 0 add Insert | Update.
      SqlTriggerEvent events = (SqlTriggerEvent)model.ExecutionEvents;
      if (ModelResolver.GetValueOrDefault<int>(reader, "ins_event", 0) == 1) 
        events |= SqlTriggerEvent.Insert;
      if (ModelResolver.GetValueOrDefault<int>(reader, "upd_event", 0) == 1)
        events |= SqlTriggerEvent.Update;
      if (ModelResolver.GetValueOrDefault<int>(reader, "del_event", 0) == 1)
        events |= SqlTriggerEvent.Delete;
      // The combined flags are cast back to TriggerEvent, because ExecutionEvents is declared with
      // that type.
      model.ExecutionEvents = (TriggerEvent)events;

      // The trigger is attached under its parent object's schema, found by name with
      // DbObjectType.Schema.
      AttachToSchema(model, schemaName, DbObjectType.Schema);
    }
  }
}
