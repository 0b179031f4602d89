using System.Collections.Generic;
using System.Data;
using System.Text;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using SqlServerObjectReaders;

namespace Sql.DefaultConstraints {
  internal class DefaultConstraintReader : IndexAndConstraintReader {
    public DefaultConstraintReader(DbObjectType objectType)
      : base(objectType, "Default Constraints of " + objectType.ToString(), false, false) {
    }

    public override string GetQuery(string orderBy) {
      if (IsSqlServer2005()) {
        return string.Format(NamedStringFormat(@"SELECT
    s.name AS schema_name
  , o.name AS parent_name
  , c.name
  , c.is_system_named
  , c.definition AS default_definition
  , col.name AS column_name
#if(is_2012&&!is_azure)#
  , CAST(CASE WHEN fsd.parent_object_id IS NULL THEN 0 ELSE 1 END AS bit) AS is_system
#else#
  , null AS is_system
#endif#
FROM sys.default_constraints c WITH (NOLOCK)
  JOIN sys.schemas s WITH (NOLOCK) ON c.schema_id = s.schema_id
  JOIN sys.objects o WITH (NOLOCK) ON c.parent_object_id = o.object_id
  LEFT JOIN sys.columns col WITH (NOLOCK) ON col.object_id = c.parent_object_id AND col.column_id = c.parent_column_id
#if(is_2012&&!is_azure)#
  LEFT JOIN sys.filetable_system_defined_objects fsd WITH (NOLOCK) ON fsd.parent_object_id = c.parent_object_id AND fsd.object_id = c.object_id
#endif#
WHERE
#if(is_backup)#
  RTRIM(o.type) IN ({0})
#else#
  o.type IN ({0})
#endif#
ORDER BY
  s.name, parent_name, c.name", new KeyValuePair<string, object>[] { Is2012Parameter(), IsBackupParameter(), IsAzureParameter() }),
          DbObjectReader.GetSysTypes(ParentObjectType)
        );
      }
      else {
        return @"SELECT
  s.name AS [schema_name]
 ,o.name AS parent_name
 ,cstr.name
 ,CAST(o.status & 4 AS BIT) AS is_system_named
 ,cmnt.text AS default_definition
 ,col.name AS column_name
 ,NULL AS is_system
FROM sysconstraints c WITH (NOLOCK)
JOIN sysobjects o WITH (NOLOCK)
  ON c.id = o.id
JOIN sysusers s WITH (NOLOCK)
  ON o.uid = s.uid
JOIN (SELECT
    name
   ,parent_obj
   ,id
  FROM sysobjects WITH (NOLOCK)
  WHERE type = 'D') AS cstr
  ON cstr.parent_obj = c.id
  AND cstr.id = c.constid
LEFT JOIN syscolumns col WITH (NOLOCK)
  ON col.id = c.id
  AND col.colid = c.colid
LEFT JOIN dbo.syscomments AS cmnt WITH (NOLOCK)
  ON cmnt.id = c.constid
WHERE o.type IN ('U')
ORDER BY s.name,
o.name
, cstr.name";
      }
    }

    public override void Read(IDataReader reader) {
      string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));
      string parentName = reader.GetString(reader.GetOrdinal("parent_name"));
      SqlDefaultConstraintModel model = CreateDefaultConstraint(reader);

      AttachToParent(model, schemaName, parentName);

      // add reference to column
      model.GetReference("DefaultConstraint_Column").Parent = model.Parent;
    }
  }
}
