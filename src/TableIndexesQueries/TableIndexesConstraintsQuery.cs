using System.Collections.Generic;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;

namespace TableIndexesQueries
{
	internal class TableIndexesConstraintsQuery : SqlServerObjectReaders.IndexAndConstraintReader
	{
		public TableIndexesConstraintsQuery() : base(DbObjectType.Table, "Table Indexes Constraints", true, true)
		{
		}

		public override string GetQuery(string id)
		{
			if (Is2005AndNewer())
			{
				return ReplaceParameters(
@"SELECT
    s.name AS schema_name
  , o.name AS parent_name
  , i.name
  , RTRIM(COALESCE(k.type, 'IX')) AS type
  , CAST(COALESCE(k.is_system_named, 0) AS bit) AS is_system_named
  , i.is_disabled
  , i.is_unique
  , i.is_unique_constraint
  , i.type AS index_type
  , i.is_padded
  , i.fill_factor
  , i.ignore_dup_key
#if(is_2008||is_azure)#
  , isnull(st.no_recompute, 0) AS is_statistic_no_recompute
  , i.filter_definition
#else#
  , COALESCE(st.no_recompute, 0) AS is_statistic_no_recompute
#endif#
  , i.allow_row_locks
  , i.allow_page_locks
#if(!is_azure)#
  , CASE WHEN 'PS' = dps.type THEN dps.name ELSE '' END AS partition_scheme
  , CASE WHEN 'FG' = dps.type THEN dps.name ELSE '' END AS file_group
  , dps.is_default AS is_default_filegroup
  , COALESCE(xi2.name, '') AS parent_index
  , xi.secondary_type_desc
#if(is_2008)#
  , CASE WHEN 'FD' = dfs.type THEN dfs.name ELSE '' END AS filestream_filegroup
  , CASE WHEN 'PS' = dfs.type THEN dfs.name ELSE '' END AS filestream_partitionscheme
#endif#
#endif#
#if(is_2012&&!is_azure)#
  , CAST(CASE WHEN fsd.parent_object_id IS NULL THEN 0 ELSE 1 END AS bit) AS is_system
#else#
  , null AS is_system
#endif#
FROM sys.indexes i WITH (NOLOCK)
  JOIN sys.tables o WITH (NOLOCK) ON i.object_id = o.object_id
  JOIN sys.schemas s WITH (NOLOCK) ON o.schema_id = s.schema_id
  LEFT JOIN sys.key_constraints k WITH (NOLOCK) ON k.parent_object_id = i.object_id AND k.unique_index_id = i.index_id
#if(is_2008||is_azure)#
  LEFT JOIN sys.stats st WITH (NOLOCK) ON st.stats_id = i.index_id AND st.object_id = i.object_id
#else#
  LEFT JOIN (SELECT * FROM sys.stats WITH(NOLOCK) WHERE no_recompute = 1) st ON st.name = i.name AND st.object_id = i.object_id
#endif#
#if(!is_azure)#
  LEFT JOIN sys.xml_indexes xi WITH (NOLOCK) ON xi.object_id = i.object_id AND xi.index_id = i.index_id
  LEFT JOIN sys.xml_indexes xi2 WITH (NOLOCK) ON xi2.object_id = xi.object_id AND xi2.index_id = xi.using_xml_index_id
#if(is_2008)#
  LEFT JOIN sys.data_spaces dfs WITH (NOLOCK) ON dfs.data_space_id = o.filestream_data_space_id
#endif#
  LEFT JOIN sys.data_spaces dps WITH (NOLOCK) ON dps.data_space_id = i.data_space_id
#if(is_2012)#
  LEFT JOIN sys.filetable_system_defined_objects fsd WITH (NOLOCK) ON fsd.parent_object_id = k.parent_object_id AND fsd.object_id = k.object_id
#endif#
#endif#
WHERE
  i.index_id > 0
  AND i.is_hypothetical = 0
#if(is_backup)#
  AND RTRIM(o.type) IN ('U', 'IT')
#else#
  AND o.type IN ('U', 'IT')
#endif#
ORDER BY s.name, parent_name, i.name",
					new KeyValuePair<string, object>[]
					{
						Is2005Parameter(),
						Is2008Parameter(),
						Is2012Parameter(),
						Is2014Parameter(),
						IsAzureParameter(),
						IsBackupParameter()
					});
			}
			else
			{
				return
@"SELECT
  c.*
FROM (SELECT
    stbl.name AS schema_name
   ,i.name AS name
   ,CASE
      WHEN i.indid = 1 THEN 1
      ELSE 2
    END AS index_type
   ,tbl.name AS parent_name
   ,RTRIM(COALESCE(s_obj.xtype, 'IX')) AS type
   ,CAST(CASE
      WHEN COALESCE(s_obj.id, 0) = 0 THEN 0
      ELSE 1
    END AS BIT) AS is_unique_constraint
   ,CAST(COALESCE(i.status & 2, 0) AS BIT) AS is_unique
   ,i.OrigFillFactor AS fill_factor
   ,fgi.groupname AS file_group
   ,CAST(fgi.status & 16 AS BIT) AS is_default_filegroup
   ,CAST(COALESCE(s_obj.status & 4, 0) AS BIT) AS is_system_named
   ,NULL AS is_disabled
   ,CAST(CASE
      WHEN (i.status & 16777216) <> 0 THEN 1
      ELSE 0
    END AS BIT) AS is_statistic_no_recompute
   ,CAST(CASE
      WHEN (i.status & 256) <> 0 THEN 1
      ELSE 0
    END AS BIT) AS is_padded
   ,CAST(CASE
      WHEN 0 != (i.status & 1) THEN 1
      ELSE 0
    END AS BIT) AS ignore_dup_key
  , null AS is_system
  FROM dbo.sysobjects AS tbl WITH (NOLOCK)
  INNER JOIN dbo.sysusers AS stbl WITH (NOLOCK)
    ON stbl.uid = tbl.uid
  INNER JOIN (SELECT
      *
    FROM dbo.sysindexes WITH (NOLOCK)
    WHERE indid > 0
    AND indid < 255
    AND INDEXPROPERTY(id, name, 'IsStatistics') = 0) AS i
    ON i.id = tbl.id
  LEFT OUTER JOIN dbo.sysfilegroups AS fgi WITH (NOLOCK)
    ON fgi.groupid = i.groupid
  LEFT OUTER JOIN (SELECT
      *
    FROM dbo.sysobjects WITH (NOLOCK)
    WHERE xtype IN ('PK', 'UQ')) AS s_obj
    ON s_obj.parent_obj = i.id
    AND s_obj.name = i.name
  WHERE RTRIM(tbl.type) IN ('U')
  AND tbl.status > 0
  UNION ALL
  SELECT
    stbl.name
   ,cstr.name
   ,NULL AS index_type
   ,tbl.name AS parent_name
   ,RTRIM(cstr.type) AS type
   ,NULL AS is_unique_constraint
   ,NULL AS is_unique
   ,NULL AS fill_factor
   ,NULL AS file_group
   ,NULL AS is_default_filegroup
   ,CAST(cstr.status & 4 AS BIT) AS is_system_named
   ,CAST(OBJECTPROPERTY(cstr.id, 'CnstIsDisabled') AS BIT) AS is_disabled
   ,NULL AS is_statistic_no_recompute
   ,NULL AS is_padded
   ,NULL AS ignore_dup_key
   ,NULL AS is_system
  FROM dbo.sysobjects AS tbl WITH (NOLOCK)
  JOIN dbo.sysusers AS stbl WITH (NOLOCK)
    ON stbl.uid = tbl.uid
  JOIN (SELECT
      *
    FROM dbo.sysobjects WITH (NOLOCK)
    WHERE type IN ('C', 'D')) AS cstr
    ON cstr.parent_obj = tbl.id
  WHERE tbl.status > 0
  AND tbl.type IN ('U')) AS c
UNION ALL
SELECT
  USER_NAME(t.uid) AS schema_name
 ,fko.name AS name
 ,NULL AS index_type
 ,t.name AS parent_name
 ,'F' AS type
 ,NULL AS is_unique_constraint
 ,NULL AS is_unique
 ,NULL AS fill_factor
 ,NULL AS file_group
 ,NULL AS is_default_filegroup
 ,CAST(fko.status & 4 AS BIT) AS is_system_named
 ,CAST(OBJECTPROPERTY(fk.constid, 'CnstIsDisabled') AS BIT) AS is_disabled
 ,NULL AS is_statistic_no_recompute
 ,NULL AS is_padded
 ,NULL AS ignore_dup_key
 ,NULL AS is_system
FROM (SELECT
    fkeyid
   ,rkeyid
   ,constid
  FROM dbo.sysforeignkeys WITH (NOLOCK)
  GROUP BY fkeyid
          ,rkeyid
          ,constid) AS fk
LEFT JOIN sysobjects AS fko WITH (NOLOCK)
  ON fko.id = fk.constid
LEFT JOIN sysobjects AS t WITH (NOLOCK)
  ON fk.fkeyid = t.id
WHERE RTRIM(t.type) IN ('U')
ORDER BY schema_name, parent_name, name";
			}
		}
	}
}
