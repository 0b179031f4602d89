using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;

using SchemaScopedReport;
using ModelResolution;
using SqlServer.ViewMetadata;

namespace ProcedureMetadata
{
  internal class ProcedureListLoader : MetadataLoaderBase
  {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ProcedureListLoader()
      : base("Procedures")
    {
    }

    /// <summary>
    /// Gets a query to enumerate the objects.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string GetQuery(string filter)
    {
      // get SQL
      string sql =
        // for 2000
        @"SELECT
  sp.name AS routine_name,
  ssp.name AS schema_name,
  sp.crdate AS create_date,
  RTRIM(sp.xtype) AS type,
  NULL AS routine_definition,
  sp.id AS object_id,
  OBJECTPROPERTY(sp.id, 'IsEncrypted') encrypted,
  CAST(sp.status & 1073741824 AS bit) AS uses_quoted_identifier,
  CAST(sp.status & 536870912 AS bit) AS uses_ansi_nulls,
  CAST(sp.status & 4 AS bit) AS is_recompiled,
  sp.uid AS principal_id
FROM
  dbo.sysobjects AS sp WITH(NOLOCK)
INNER JOIN
  dbo.sysusers AS ssp WITH(NOLOCK)
  ON ssp.uid = sp.uid
WHERE
  RTRIM(sp.xtype) IN ('P', 'RF') AND sp.status >= 0
ORDER BY
  schema_name,
  routine_name";

      // 2005
      if (this.IsSqlServer2005OrGreater())
      {
        if (this.IsAzure())
        {
          sql =
@"SELECT
  p.object_id AS object_id,
  p.name AS routine_name,
  s.name AS schema_name,
  RTRIM(p.type) AS type,
  sm.is_recompiled,
  sm.uses_quoted_identifier,
  sm.uses_ansi_nulls,
  p.object_id,
  COALESCE(OBJECTPROPERTY(p.object_id, 'IsEncrypted'), CAST(0 AS bit)) encrypted,
  NULL AS assembly_name,
  NULL AS assembly_class,
  NULL AS assembly_method,
  NULL AS execute_as_principal_id,
  o.principal_id AS principal_id,
  dp.name AS execute_as,
  dp1.name AS principal_name
FROM
  sys.procedures AS p WITH(NOLOCK)
LEFT JOIN " + @"
  sys.schemas AS s WITH(NOLOCK)
  ON p.schema_id = s.schema_id
LEFT JOIN
  sys.sql_modules AS sm WITH(NOLOCK)
  ON p.object_id = sm.object_id
LEFT JOIN
  sys.objects AS o WITH(NOLOCK)
  ON sm.object_id = o.object_id
LEFT JOIN
  sys.database_principals AS dp WITH(NOLOCK)
  ON sm.execute_as_principal_id = dp.principal_id
LEFT JOIN
  sys.database_principals dp1 WITH(NOLOCK)
  ON dp1.principal_id = o.principal_id" +
@"
WHERE
  (CAST(CASE WHEN p.is_ms_shipped = 1 then 1 ELSE 0 END AS bit)=0)
ORDER BY
  schema_name,
  routine_name";
        }
        else
        {
          sql = this.PreprocessQuery(
@"SELECT
  p.name AS routine_name,
  s.name AS schema_name,
  RTRIM(p.type) AS type,
  sm.is_recompiled,
  sm.uses_quoted_identifier,
  sm.uses_ansi_nulls,
  p.object_id,
#if(is_2014)#
  sm.uses_native_compilation,
  sm.is_schema_bound,
#endif#
  COALESCE(OBJECTPROPERTY(p.object_id, 'IsEncrypted'), CAST(0 AS bit)) encrypted,
  CASE WHEN p.type = 'PC' THEN a.name ELSE NULL END AS assembly_name,
  CASE WHEN p.type = 'PC' THEN am.assembly_class ELSE NULL END AS assembly_class,
  CASE WHEN p.type = 'PC' THEN am.assembly_method ELSE NULL END AS assembly_method,
  CASE WHEN p.type = 'PC' THEN am.execute_as_principal_id ELSE sm.execute_as_principal_id END AS execute_as_principal_id,
  o.principal_id AS principal_id,
  dp.name AS execute_as,
  dp1.name AS principal_name
FROM
  sys.procedures AS p WITH(NOLOCK)
LEFT JOIN " + @"
  sys.schemas AS s WITH(NOLOCK)
  ON p.schema_id = s.schema_id
LEFT JOIN
  sys.sql_modules AS sm WITH(NOLOCK)
  ON p.object_id = sm.object_id
LEFT JOIN
  sys.assembly_modules AS am WITH(NOLOCK)
  ON p.object_id = am.object_id
LEFT JOIN
  sys.assemblies AS a
  ON a.assembly_id = am.assembly_id
LEFT JOIN
  sys.objects AS o WITH(NOLOCK)
  ON sm.object_id = o.object_id
LEFT JOIN
  sys.database_principals AS dp WITH(NOLOCK)
  ON sm.execute_as_principal_id = dp.principal_id OR am.execute_as_principal_id = dp.principal_id
LEFT JOIN
  sys.database_principals dp1 WITH(NOLOCK)
  ON dp1.principal_id = o.principal_id" +
@"
WHERE
  (CAST(CASE " +
@" WHEN p.is_ms_shipped = 1 then 1
            WHEN (SELECT major_id FROM sys.extended_properties WHERE " + @"
                  major_id = p.object_id AND minor_id = 0 AND class = 1 AND " + @"
                  name = 'microsoft_database_tools_support') IS NOT NULL THEN 1
            ELSE 0 END AS bit)=0)" +
@"
ORDER BY
  schema_name,
  routine_name", new KeyValuePair<string, object>[] { this.Is2014Variable() });
        }
      }

      return sql;
    }

    /// <summary>
    /// Reads an object from the reader and initializes the model.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Read(IDataReader reader)
    {
      // create the model
      SqlProcedureModel p = new SqlProcedureModel(new Devart.SytaTor.DbObjectModels.ObjectModelName(this.Context.NameConverter), this.GetModelCache());

      // identity
      string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
      p.Name = reader.GetString(reader.GetOrdinal("routine_name"));

      // properties
      p.AnsiQuotes = ModelResolver.GetValue(reader, "uses_quoted_identifier", true);
      p.AnsiNulls = ModelResolver.GetValue(reader, "uses_ansi_nulls", true);
      p.IsEncrypted = ModelResolver.GetValue(reader, "encrypted", false);

      // object id 
      p.Properties.SetProperty<long>(ViewMetadataLoader.ObjectIdPropertyKey, ModelResolver.GetValue(reader, "object_id", -1));

      // reference to the assembly
      string type = reader.GetString(reader.GetOrdinal("type"));
      if (type == "P" || type == "RF")
      {
        p.Recompile = ModelResolver.GetValue(reader, "is_recompiled", false);
      }
      else
      {
        // if type is PC then Assembly

        // name
        this.AddReference(p, DbObjectType.Assembly, "Assembly", reader, "assembly_name");
        
        // set the entry point as EntryName
        string assemblyClass = ModelResolver.GetValue(reader, "assembly_class", string.Empty);
        string assemblyMethod = ModelResolver.GetValue(reader, "assembly_method", string.Empty);
        p.EntityName = new List<string>() { assemblyClass, assemblyMethod };
      }

      if (this.IsSqlServer2005OrGreater())
      {
        // execution context
        int executeAs = ModelResolver.GetValue(reader, "execute_as_principal_id", -1);
        p.ExecuteAs = executeAs == -2 ? "OWNER" : ModelResolver.GetValue<string>(reader, "execute_as", null);

        // owner
        this.AddReference(p, DbObjectType.User, "ObjectOwner", reader, "principal_name");
      }

      if (this.IsSqlServer2014OrGreater() && !this.IsAzure())
      {
        p.IsNativeCompilation = ModelResolver.GetValue(reader, "uses_native_compilation", false);
        p.IsSchemaBound = ModelResolver.GetValue(reader, "is_schema_bound", false);
      }

      p.ForReplication = type == "RF";
      this.AttachToSchema(p, schemaName);
    }
  }
}
