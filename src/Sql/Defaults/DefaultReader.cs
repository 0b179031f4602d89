using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using System.Collections.Generic;
using Devart.SytaTor.Repository;
using SchemaScopedReport;
using ModelResolution;

namespace Sql.Defaults {
  internal class DefaultReader : MetadataLoaderBase {

    public DefaultReader() : base("Defaults") {
    }

    public override string GetQuery(string orderBy) {
      if (IsSqlServer2012()) {
        return NamedStringFormat(
          @"SELECT
  schemas.name AS default_schema,
  defaults.name AS default_name,
#if(!is_azure)#
  CAST(CASE WHEN fsdo.object_id IS NULL THEN 0 ELSE 1 END AS bit) AS is_system,
#endif#
  dfn.definition AS bound_object_expression
FROM sys.objects AS defaults WITH(NOLOCK)
#if(!is_azure)#
LEFT JOIN sys.filetable_system_defined_objects as fsdo
  ON defaults.parent_object_id = fsdo.parent_object_id AND defaults.object_id = fsdo.object_id
#endif#
INNER JOIN sys.schemas AS schemas WITH(NOLOCK) ON defaults.schema_id = schemas.schema_id
INNER JOIN sys.sql_modules AS dfn WITH(NOLOCK) ON defaults.object_id = dfn.object_id
WHERE
  RTRIM(defaults.type) = 'D'
ORDER BY schemas.name, defaults.name",
          new KeyValuePair<string, object>[] { IsAzureParameter() }
        );
      }
      if (IsSqlServer2005()) {
        return @"SELECT
  schemas.name AS default_schema,
  defaults.name AS default_name,
  dfn.definition AS bound_object_expression
FROM sys.objects AS defaults WITH(NOLOCK)
INNER JOIN sys.schemas AS schemas WITH(NOLOCK) ON defaults.schema_id = schemas.schema_id
INNER JOIN sys.sql_modules AS dfn WITH(NOLOCK) ON defaults.object_id = dfn.object_id
WHERE
  RTRIM(defaults.type) = 'D'
ORDER BY schemas.name, defaults.name";
      }
      else {
        return @"SELECT
  schemas.name AS default_schema,
  defaults.name AS default_name,
  dfn.text AS bound_object_expression
FROM dbo.sysobjects AS defaults WITH(NOLOCK)
INNER JOIN dbo.sysusers AS schemas WITH(NOLOCK) ON defaults.uid = schemas.uid
LEFT JOIN dbo.syscomments AS dfn WITH(NOLOCK) ON defaults.id = dfn.id
WHERE
  RTRIM(defaults.type) = 'D' AND OBJECTPROPERTY(defaults.id, 'IsDefault') = 1
ORDER BY schemas.name, defaults.name";
      }
    }

    public override void Read(IDataReader reader) {
      SqlDefaultModel model = new SqlDefaultModel(new ObjectModelName(Context.NameConverter), this.GetNextId());

      string defaultSchema = reader.GetString(reader.GetOrdinal("default_schema"));
      model.Name = reader.GetString(reader.GetOrdinal("default_name"));
      FillBoundObjectModel(model, reader.GetString(reader.GetOrdinal("bound_object_expression")) );
      if (IsSqlServer2012()) {
        model.IsSystem = ModelResolver.GetValueOrDefault<bool>(reader, "is_system", false);
      }

      AttachToSchema(model, defaultSchema, null);
    }
  }
}
