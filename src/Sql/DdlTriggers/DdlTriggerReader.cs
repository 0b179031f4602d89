/*
 * Reads database-scoped DDL triggers (parent_class = 0) and turns each result row into a
 * SqlTriggerModel with a fresh id, added under the database. GetQuery picks an Azure query or a
 * SQL Server 2005+ query, and throws NotSupportedException for anything else. Read stores the
 * trigger's object_id as a model property, then leaves the shared trigger fields to
 * FillTriggerModel with the reader's Cache.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using DatabaseObjectModels;
using ModelResolution;
using SqlServer.ViewMetadata;

namespace Sql.DdlTriggers {
  internal class DdlTriggerReader : ExtendedPropertyLoaderBase {
    public DdlTriggerReader() : base("DDL Triggers") {
    }

    public override void Read(IDataReader reader) {
      SqlTriggerModel model = new SqlTriggerModel(new ObjectModelName(this.Context.NameConverter), this.GetNextId());

      // object_id is read as an int with -1 passed as the default value, and stored as a long
      // under ViewMetadataLoader.ObjectIdPropertyKey. The DML trigger reader uses the same key.
      model.Properties.SetProperty<long>(ViewMetadataLoader.ObjectIdPropertyKey, ModelResolver.GetValueOrDefault<int>(reader, "object_id", -1));

      FillTriggerModel(model, reader, Cache);

      // The model is added under the Database object type, so DDL triggers hang off the database
      // rather than a schema.
      this.AddToParent(model, DbObjectType.Database);
    }

    public override string GetQuery(string orderBy) {
      // Azure is tested before IsSqlServer2005, so the Azure query is used whenever that check is
      // true, whatever the version check would say.
      if (IsSqlAzure()) {
        // On Azure there is no join to assembly modules. assembly_name is a constant NULL, and
        // assembly_class and assembly_method are not returned. execute_as comes only from
        // sql_modules. The definition is kept only for type TR, and such a trigger with a NULL
        // definition is flagged as encrypted.
        return @"SELECT
  t.name AS trigger_name,
  t.create_date AS create_date,
  t.modify_date AS modify_date,
  t.parent_class AS parent_class,
  t.object_id,
  RTRIM(t.type) AS type,
  CASE WHEN t.type = 'TR' THEN sm.definition ELSE NULL END AS trigger_definition,
  CASE WHEN t.type = 'TR' AND sm.definition IS NULL THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END AS encrypted,
  NULL AS assembly_name,
  sm.execute_as_principal_id,
  sm.uses_quoted_identifier AS uses_quoted_identifier,
  sm.uses_ansi_nulls AS uses_ansi_nulls,
  t.is_disabled as is_disabled,
  t.is_instead_of_trigger AS is_instead_of_trigger,
  t.is_not_for_replication AS is_not_for_replication,
  principals.name AS execute_as,
  OBJECTPROPERTY(t.object_id, 'ExecIsAfterTrigger') AS after_tr
FROM sys.triggers AS t WITH(NOLOCK)
  LEFT JOIN sys.sql_modules AS sm WITH(NOLOCK) ON t.object_id = sm.object_id
  LEFT JOIN sys.database_principals AS principals WITH(NOLOCK) ON principals.principal_id = sm.execute_as_principal_id
WHERE parent_class = 0
ORDER BY trigger_name";
      }
      else if (IsSqlServer2005()) {
        // Adds CLR trigger data (type TA) from assembly_modules and assemblies. The execute-as
        // principal comes from the assembly module for TA and from sql_modules otherwise. The
        // principals join matches either source.
        return @"SELECT
  t.name AS trigger_name,
  t.create_date AS create_date,
  t.modify_date AS modify_date,
  t.parent_class AS parent_class,
  t.object_id,
  RTRIM(t.type) AS type,
  CASE WHEN t.type = 'TR' THEN sm.definition ELSE NULL END AS trigger_definition,
  CASE WHEN t.type = 'TR' AND sm.definition IS NULL THEN CAST(1 AS bit) ELSE CAST(0 AS bit) END AS encrypted,
  CASE WHEN t.type = 'TA' THEN am.assembly_class ELSE NULL END AS assembly_class,
  CASE WHEN t.type = 'TA' THEN am.assembly_method ELSE NULL END AS assembly_method,
  CASE WHEN t.type = 'TA' THEN assemblies.name ELSE NULL END AS assembly_name,
  CASE WHEN t.type = 'TA' THEN am.execute_as_principal_id ELSE sm.execute_as_principal_id END AS execute_as_principal_id,
  sm.uses_quoted_identifier AS uses_quoted_identifier,
  sm.uses_ansi_nulls AS uses_ansi_nulls,
  t.is_disabled as is_disabled,
  t.is_instead_of_trigger AS is_instead_of_trigger,
  t.is_not_for_replication AS is_not_for_replication,
  principals.name AS execute_as,
  OBJECTPROPERTY(t.object_id, 'ExecIsAfterTrigger') AS after_tr
FROM sys.triggers AS t WITH(NOLOCK)
  LEFT JOIN sys.sql_modules AS sm WITH(NOLOCK) ON t.object_id = sm.object_id
  LEFT JOIN sys.assembly_modules AS am WITH(NOLOCK) ON t.object_id = am.object_id
  LEFT JOIN sys.assemblies AS assemblies WITH(NOLOCK) ON assemblies.assembly_id = am.assembly_id
  LEFT JOIN sys.database_principals AS principals WITH(NOLOCK) ON principals.principal_id = sm.execute_as_principal_id OR principals.principal_id = am.execute_as_principal_id
WHERE parent_class = 0
ORDER BY trigger_name";
      }
      throw new NotSupportedException();
    }
  }
}
