/*
 * Loads stored-procedure source text from SQL Server and attaches it to procedure models that are
 * already in the cache. GetQuery picks one of three catalog queries: one for Azure, one for
 * servers older than 2005, and one for 2005 and later. Read then runs once per returned row. It
 * looks up the model by procedure and schema name and stores the definition text on it. Rows whose
 * model cannot be found are skipped.
 */
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;

using ServerObjectLookup;

namespace ProcedureBodies
{
  internal class ProcedureBodyLoader : ServerObjectLookupBase
  {
    /// <summary>
    /// Key under which Read stores the procedure text in the model's cached strings.
    /// </summary>
    private const byte BodyPropertyKey = 2;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ProcedureBodyLoader()
     : base(DbObjectType.Procedure, "Procedures Body")
    {
    }

    /// <summary>
    /// Gets a query to enumerate the objects.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string GetQuery(string filter)
    {
      // Azure is checked before the version, so an Azure server always gets the Azure query,
      // whatever version it reports.
      if (this.IsAzure())
      {
        // Here only shipped system procedures are excluded. The 2005 query below also excludes
        // procedures tagged with the microsoft_database_tools_support extended property.
        return
@"SELECT
    s.name AS schema_name
  , p.name AS procedure_name
  , OBJECT_DEFINITION(p.object_id) AS definition
  , COALESCE(OBJECTPROPERTY(p.object_id, 'IsEncrypted'), CAST(0 AS bit)) encrypted
FROM sys.procedures p WITH (NOLOCK)
LEFT JOIN sys.schemas s WITH (NOLOCK) ON p.schema_id = s.schema_id
WHERE (CAST(CASE WHEN p.is_ms_shipped = 1 then 1 ELSE 0 END AS bit) = 0)
ORDER BY
  schema_name,
  procedure_name";
      }

      // For pre-2005 servers, the text comes from syscomments in varchar(4000) chunks, so one
      // procedure can yield several rows, ordered by procedure number and colid. The RF type
      // includes replication-filter procedures.
      if (!this.IsSqlServer2005OrGreater())
      {
        // 2000
        return
@"SELECT
  ssp.name AS schema_name,
  sp.name AS procedure_name,
  com.text AS definition,
  OBJECTPROPERTY(sp.id, 'IsEncrypted') encrypted,
  com.number AS procedure_number
FROM
  dbo.sysobjects AS sp WITH(NOLOCK)
INNER JOIN
  (SELECT
    id,
    CAST(text AS varchar(4000)) AS text,
    colid, number
   FROM
    dbo.syscomments WITH(NOLOCK)) AS com
  ON com.id = sp.id
INNER JOIN
  dbo.sysusers AS ssp WITH(NOLOCK)
  ON ssp.uid = sp.uid
WHERE
  RTRIM(sp.xtype) IN ('P', 'RF') AND sp.status >= 0
ORDER BY
  ssp.name,
  sp.name,
  procedure_number,
  com.colid";
      }
      else
      {
        // 2005
        return
@"SELECT
    s.name AS schema_name
  , p.name AS procedure_name
  , OBJECT_DEFINITION(p.object_id) AS definition
  , COALESCE(OBJECTPROPERTY(p.object_id, 'IsEncrypted'), CAST(0 AS bit)) encrypted
FROM sys.procedures p WITH (NOLOCK)
LEFT JOIN sys.schemas s WITH (NOLOCK) ON p.schema_id = s.schema_id
WHERE
  (CAST(CASE  " +
 @"
            WHEN p.is_ms_shipped = 1 then 1
            WHEN (" + @"
                SELECT " + @"
                    major_id " + @"
                FROM sys.extended_properties " + @"
                WHERE " + @"
                  major_id = p.object_id " + @"
                  AND minor_id = 0 " + @"
                  AND class = 1 " + @"
                  AND name = 'microsoft_database_tools_support') IS NOT NULL
                THEN 1
                ELSE 0 " + @"
          END AS bit) = 0)
ORDER BY
  schema_name,
  procedure_name";
      }

    }

    /// <summary>
    /// Reads an object from the reader and initializes the model.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Read(IDataReader reader)
    {
      // identity
      string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
      // The procedure name and schema name together form the key passed to FindModel.
      string procName = reader.GetString(reader.GetOrdinal("procedure_name"));

      // get the model
      // keep in mind that the procedure model can be deleted from the cache
      if (!(this.FindModel(procName, schemaName) is SourceObjectModel model))
        return;

      // definition
      string definition = reader.GetString(reader.GetOrdinal("definition"));
      // The text is written under BodyPropertyKey, and the loader's Cache is passed along with it.
      model.SetCachedString(BodyPropertyKey, definition, this.Cache);
    }

  }
}
