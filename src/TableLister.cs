using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using ModelResolution;
using SchemaScopedReport;

internal class TableLister : MetadataLoaderBase
{
  private const byte RowCountPropertyId = 144;
  private const byte DataCompressionPropertyId = 145;

  public TableLister()
    : base("Tables")
  {
  }

  #region implementation

  public override string GetQuery(string schemaName)
  {
    if (GetConnection().IsPropertySupported("SupportsMemoryOptimizedData"))
    {
      return @"SELECT
  o.name AS table_name
  , s.name AS schema_name
  , f.filename_collation_name AS filename_collation
  , f.is_enabled 
  , f.directory_name 
  , o.create_date
  , o.modify_date
  , o.is_memory_optimized AS is_memory_optimized
  , o.durability AS [durability]
  , isnull(ti.name, '') AS text_filegroup 
  , isnull(ti.is_default, 1) AS text_filegroup_default 
  , CASE WHEN dsix.dsix_type = 'FG' THEN dsix.dsix_name ELSE '' END AS filegroup 
  , CASE WHEN dsix.dsix_type = 'FG' THEN dsix.dsix_is_default ELSE '' END AS filegroup_default
  , CASE WHEN dsix.dsix_type = 'PS' THEN dsix.dsix_name ELSE '' END AS partition_scheme
  , isnull(dsix.c_name, '') AS partition_column
  , isnull(fg.name, '') AS filestream_filegroup 
  , isnull(fps.name, '') AS filestream_partition_scheme 
  , isnull(fg.is_default, 1) AS filestream_filegroup_default
  , isnull(dp.name, '') AS principal_name
  , p.data_compression_desc as data_compression
  , st.row_count AS row_count
FROM sys.tables o WITH(NOLOCK)
JOIN sys.schemas s WITH(NOLOCK) ON o.schema_id = s.schema_id
LEFT JOIN sys.database_principals dp WITH (NOLOCK) ON dp.principal_id = o.principal_id
LEFT JOIN sys.filegroups fg WITH (NOLOCK) ON o.filestream_data_space_id = fg.data_space_id
LEFT JOIN sys.filegroups ti WITH (NOLOCK) ON o.lob_data_space_id = ti.data_space_id
LEFT JOIN sys.partition_schemes fps WITH (NOLOCK) ON o.filestream_data_space_id = fps.data_space_id
LEFT JOIN sys.partitions p WITH (NOLOCK) ON o.object_id = p.object_id AND p.index_id in (0, 1) AND p.partition_number = 1
JOIN
  (SELECT
    0 for_memory_optimized,
    i.object_id,
    i.index_id index_id,
    dsix.type dsix_type,
    dsix.name dsix_name,
    dsix.is_default dsix_is_default,
    c.name AS c_name
  FROM (SELECT * FROM sys.indexes WITH (NOLOCK) WHERE index_id IN (0,1)) i
  LEFT JOIN sys.data_spaces dsix WITH (NOLOCK) ON dsix.data_space_id = i.data_space_id
  LEFT JOIN sys.index_columns ic WITH (NOLOCK) ON ic.partition_ordinal > 0
    AND ic.index_id = i.index_id
    AND ic.object_id = i.object_id
  LEFT JOIN sys.columns c WITH (NOLOCK) ON c.object_id = ic.object_id AND c.column_id = ic.column_id
  UNION SELECT TOP 1 1,0,0,'','',0,''
  ) dsix
  ON (dsix.object_id = o.object_id AND o.is_memory_optimized = 0 AND dsix.for_memory_optimized = 0) OR
    (o.is_memory_optimized = 1 AND dsix.for_memory_optimized = 1)
LEFT JOIN sys.filetables f WITH (NOLOCK) ON f.object_id = o.object_id
LEFT JOIN (select object_id, sum(row_count) as row_count from sys.dm_db_partition_stats where index_id < 2 group by object_id) st ON  st.object_id = o.object_id
ORDER BY
  schema_name,
  table_name";
    }

    if (IsSql2012OrLater())
    {
      return GetQuery(
@"SELECT
  o.name AS table_name
  , s.name AS schema_name
  , o.create_date
  , o.modify_date
  , isnull(dp.name, '') AS principal_name
#if(!is_azure)#
  , f.directory_name 
  , f.filename_collation_name AS filename_collation
  , f.is_enabled 
  , isnull(ti.name, '') AS text_filegroup 
  , isnull(ti.is_default, 1) AS text_filegroup_default 
  , CASE WHEN dsix.type = 'FG' THEN dsix.name ELSE '' END AS filegroup
  , CASE WHEN dsix.type = 'FG' THEN dsix.is_default ELSE 0 END AS filegroup_default
  , CASE WHEN dsix.type = 'PS' THEN dsix.name ELSE '' END AS partition_scheme
  , isnull(c.name, '') AS partition_column
  , isnull(fg.name, '') AS filestream_filegroup
  , isnull(fps.name, '') AS filestream_partition_scheme
  , isnull(fg.is_default, 1) AS filestream_filegroup_default
  , p.data_compression_desc as data_compression
  , st.row_count AS row_count
#endif#
FROM sys.tables o WITH(NOLOCK)
JOIN sys.schemas s WITH(NOLOCK) ON o.schema_id = s.schema_id
JOIN sys.indexes i WITH (NOLOCK) ON i.object_id = o.object_id AND i.index_id IN (0, 1)
LEFT JOIN sys.index_columns ic WITH (NOLOCK) ON ic.partition_ordinal > 0
  AND ic.index_id = i.index_id
  AND ic.object_id = o.object_id
LEFT JOIN sys.columns c WITH (NOLOCK) ON c.object_id = ic.object_id AND c.column_id = ic.column_id
LEFT JOIN sys.database_principals dp WITH (NOLOCK) ON dp.principal_id = o.principal_id
#if(!is_azure)#
LEFT JOIN sys.filegroups fg WITH (NOLOCK) ON o.filestream_data_space_id = fg.data_space_id
LEFT JOIN sys.filegroups ti WITH (NOLOCK) ON o.lob_data_space_id = ti.data_space_id
LEFT JOIN sys.partition_schemes fps WITH (NOLOCK) ON o.filestream_data_space_id = fps.data_space_id
LEFT JOIN sys.partitions p WITH (NOLOCK) ON o.object_id = p.object_id AND p.index_id in (0, 1) AND p.partition_number = 1
LEFT JOIN sys.data_spaces dsix WITH (NOLOCK) ON dsix.data_space_id = i.data_space_id
LEFT JOIN sys.filetables f WITH (NOLOCK) ON f.object_id = o.object_id
LEFT JOIN (select object_id, sum(row_count) as row_count from sys.dm_db_partition_stats where index_id < 2 group by object_id) st ON  st.object_id = o.object_id
#endif#
ORDER BY
  schema_name,
  table_name",
        new KeyValuePair<string, object>[] { IsAzureParameter() });
    }

    if (IsKeyCompressionSupported())
    {
      if (IsUsePrincipals())
      {
        return
  @"SELECT
  o.name AS table_name
  , s.name AS schema_name
  , o.create_date
  , o.modify_date
  , isnull(dp.name, '') AS principal_name
FROM sys.tables o WITH(NOLOCK)
JOIN sys.schemas s WITH(NOLOCK) ON o.schema_id = s.schema_id
LEFT JOIN sys.database_principals dp WITH (NOLOCK) ON dp.principal_id = o.principal_id
ORDER BY
  schema_name,
  table_name";
      }
      else
      {
        return
@"SELECT
  o.name AS table_name
  , s.name AS schema_name
  , o.create_date
  , o.modify_date
  , isnull(ti.name, '') AS text_filegroup
  , isnull(ti.is_default, 1) AS text_filegroup_default
  , CASE WHEN dsix.type = 'FG' THEN dsix.name ELSE '' END AS filegroup
  , CASE WHEN dsix.type = 'FG' THEN dsix.is_default ELSE 0 END AS filegroup_default
  , CASE WHEN dsix.type = 'PS' THEN dsix.name ELSE '' END AS partition_scheme
  , isnull(c.name, '') AS partition_column
  , isnull(fg.name, '') AS filestream_filegroup
  , isnull(fps.name, '') AS filestream_partition_scheme
  , isnull(fg.is_default, 1) AS filestream_filegroup_default
  , isnull(dp.name, '') AS principal_name 
  , p.data_compression_desc as data_compression
  , st.row_count AS row_count
FROM sys.tables o WITH(NOLOCK)
JOIN sys.schemas s WITH(NOLOCK) ON o.schema_id = s.schema_id
LEFT JOIN sys.database_principals dp WITH (NOLOCK) ON dp.principal_id = o.principal_id
LEFT JOIN sys.filegroups fg WITH (NOLOCK) ON o.filestream_data_space_id = fg.data_space_id
LEFT JOIN sys.filegroups ti WITH (NOLOCK) ON o.lob_data_space_id = ti.data_space_id
LEFT JOIN sys.partition_schemes fps WITH (NOLOCK) ON o.filestream_data_space_id = fps.data_space_id
LEFT JOIN sys.partitions p WITH (NOLOCK) ON o.object_id = p.object_id AND p.index_id in (0, 1) AND p.partition_number = 1
JOIN sys.indexes i WITH (NOLOCK) ON i.object_id = o.object_id AND i.index_id IN (0, 1)
LEFT JOIN sys.data_spaces dsix WITH (NOLOCK) ON dsix.data_space_id = i.data_space_id
LEFT JOIN sys.index_columns ic WITH (NOLOCK) ON ic.partition_ordinal > 0
  AND ic.index_id = i.index_id
  AND ic.object_id = o.object_id
LEFT JOIN sys.columns c WITH (NOLOCK) ON c.object_id = ic.object_id AND c.column_id = ic.column_id
LEFT JOIN (select object_id, sum(row_count) as row_count from sys.dm_db_partition_stats where index_id < 2 group by object_id) st ON  st.object_id = o.object_id
ORDER BY
  schema_name,
  table_name";
      }
    }

    if (IsSql2005OrLater())
    {
      if (IsUsePrincipals())
      {
        return
  @"SELECT
  o.name AS table_name
  , s.name AS schema_name
  , o.create_date
  , o.modify_date
  , isnull(dp.name, '') AS principal_name
FROM sys.tables o WITH(NOLOCK)
JOIN sys.schemas s WITH(NOLOCK) ON o.schema_id = s.schema_id
LEFT JOIN sys.database_principals dp WITH (NOLOCK) ON dp.principal_id = o.principal_id
ORDER BY
  schema_name,
  table_name";
      }
      else
      {
        return
@"SELECT
  o.name AS table_name
  , s.name AS schema_name
  , o.create_date
  , o.modify_date
  , isnull(ti.name, '') AS text_filegroup
  , isnull(ti.is_default, 1) AS text_filegroup_default
  , CASE WHEN dsix.type = 'FG' THEN dsix.name ELSE '' END AS filegroup
  , CASE WHEN dsix.type = 'FG' THEN dsix.is_default ELSE 0 END AS filegroup_default
  , CASE WHEN dsix.type = 'PS' THEN dsix.name ELSE '' END AS partition_scheme
  , isnull(c.name, '') AS partition_column
  , isnull(fg.name, '') AS filestream_filegroup
  , isnull(fps.name, '') AS filestream_partition_scheme
  , isnull(fg.is_default, 1) AS filestream_filegroup_default
  , isnull(dp.name, '') AS principal_name
  , st.row_count AS row_count
FROM sys.tables o WITH(NOLOCK)
JOIN sys.schemas s WITH(NOLOCK) ON o.schema_id = s.schema_id
LEFT JOIN sys.database_principals dp WITH (NOLOCK) ON dp.principal_id = o.principal_id
LEFT JOIN sys.filegroups fg WITH (NOLOCK) ON o.filestream_data_space_id = fg.data_space_id
LEFT JOIN sys.filegroups ti WITH (NOLOCK) ON o.lob_data_space_id = ti.data_space_id
LEFT JOIN sys.partition_schemes fps WITH (NOLOCK) ON o.filestream_data_space_id = fps.data_space_id
JOIN sys.indexes i WITH (NOLOCK) ON i.object_id = o.object_id AND i.index_id IN (0, 1)
LEFT JOIN sys.data_spaces dsix WITH (NOLOCK) ON dsix.data_space_id = i.data_space_id
LEFT JOIN sys.index_columns ic WITH (NOLOCK) ON ic.partition_ordinal > 0
  AND ic.index_id = i.index_id
  AND ic.object_id = o.object_id
LEFT JOIN sys.columns c WITH (NOLOCK) ON c.object_id = ic.object_id AND c.column_id = ic.column_id
LEFT JOIN (select object_id, sum(row_count) as row_count from sys.dm_db_partition_stats where index_id < 2 group by object_id) st ON  st.object_id = o.object_id
ORDER BY
  schema_name,
  table_name";
      }
    }

    return
@"SELECT 
  result_objects.name AS table_name, 
  USER_NAME(result_objects.uid) AS schema_name,
  result_objects.crdate AS create_date,
  result_objects.refdate AS modify_date,
  f.groupname AS filegroup,
  COALESCE(CAST(f.status & 16 AS bit), 0) filegroup_default,
  tf.groupname AS text_filegroup,
  COALESCE(CAST(tf.status & 16 AS bit), 0) AS text_filegroup_default
FROM
  dbo.sysobjects AS result_objects WITH(NOLOCK)
  LEFT JOIN dbo.sysindexes AS i WITH(NOLOCK) ON i.id = result_objects.id AND i.indid < 2
  LEFT JOIN dbo.sysfilegroups AS f WITH(NOLOCK) ON i.groupid = f.groupid
LEFT JOIN (
  SELECT
    i.id,
    f.groupname,
    f.status
  FROM
    dbo.sysfilegroups AS f WITH(NOLOCK)
    INNER JOIN dbo.sysindexes AS i WITH(NOLOCK) ON i.groupid = f.groupid
  WHERE i.indid = 255
) AS tf
  ON result_objects.id = tf.id
ORDER BY
  schema_name,
  table_name";
  }

  public override void Read(IDataReader reader)
  {
    SqlTableModel model = new SqlTableModel(new ObjectModelName(Context.NameConverter), GetConnectionContext());
    string schemaName = reader.GetString(reader.GetOrdinal("schema_name"));

    model.Name = reader.GetString(reader.GetOrdinal("table_name"));
    model.CreateDate = ModelResolver.GetValueOrDefault<DateTime>(reader, "create_date", DateTime.MinValue);
    model.ModifyDate = ModelResolver.GetValueOrDefault<DateTime>(reader, "modify_date", DateTime.MinValue);
    
    bool isAzureSqlDW = IsUsePrincipals();

    if (!isAzureSqlDW)
    {
      SetStorage(reader, model);

      model.TextImageFileGroup = GetDependencyRef(DbObjectType.FileGroup, "TextImageTable", reader, "text_filegroup");

      if (model.TextImageFileGroup != null)
      {
        model.IsDefaultTextFileGroup = reader.GetBoolean(reader.GetOrdinal("text_filegroup_default"));
      }
    }
    else
    {
      model.IsDefaultFileGroup = false;
    }

    if (IsSql2005OrLater())
    {
      if (!isAzureSqlDW)
      {
        model.FileStreamGroup = GetDependencyRef(DbObjectType.FileGroup, "FileStream", reader, "filestream_filegroup");

        if (model.FileStreamGroup == null)
        {
          //for table which use partition scheme for filestream data
          model.FileStreamGroup = GetDependencyRef(DbObjectType.PartitionScheme, null, reader, "filestream_partition_scheme");
        }
            
        model.IsDefaultFileStreamGroup = reader.GetBoolean(reader.GetOrdinal("filestream_filegroup_default"));
        int rowCount = 0;
        int.TryParse(Convert.ToString(reader.GetValue(reader.GetOrdinal("row_count"))), out rowCount);
        model.Properties.SetProperty<int?>(RowCountPropertyId, rowCount);
      }
      else
      {
        model.Properties.SetProperty<int?>(RowCountPropertyId, null);
      }

      model.Owner = GetDependencyRef(DbObjectType.User, "ObjectOwner", reader, "principal_name");
    }

    if (IsKeyCompressionSupported() && !isAzureSqlDW)
      model.Properties.SetProperty<string>(DataCompressionPropertyId, reader.GetString(reader.GetOrdinal("data_compression")));

    if (IsSql2012OrLater() && !isAzureSqlDW)
    {
      model.DirectoryName = ModelResolver.GetValueOrDefault<string>(reader, "directory_name", null);
      string fileCollation = ModelResolver.GetValueOrDefault<string>(reader, "filename_collation", null);
      model.FileCollation = fileCollation ?? String.Empty;
      model.IsEnabled = ModelResolver.GetValueOrDefault<bool>(reader, "is_enabled", false);
    }

    if (GetConnection().IsPropertySupported("SupportsMemoryOptimizedData"))
    {
      model.MemoryOptimization = reader.GetBoolean(reader.GetOrdinal("is_memory_optimized"));
      model.Durability = Convert.ToBoolean(reader.GetValue(reader.GetOrdinal("durability")));
    }

    AttachToSchema(model, schemaName, null);
  }

  private void SetStorage(IDataReader reader, IDataStorageModel model)
  {
    string schemePartition = IsSql2005OrLater()
      ? ModelResolver.GetValueOrDefault<string>(reader, "partition_scheme", null)
      : null;

    string fileGroup = ModelResolver.GetValueOrDefault<string>(reader, "filegroup", null);
    bool isPartition = !String.IsNullOrEmpty(schemePartition);
    bool isFileGroup = !String.IsNullOrEmpty(fileGroup);

    if (!isPartition && !isFileGroup)
      return;

    string groupName = isFileGroup ? fileGroup : schemePartition;
    DbObjectType groupType = isFileGroup ? DbObjectType.FileGroup : DbObjectType.PartitionScheme;

    model.Storage = CreateReference(groupName, groupType, null, null);

    if (isPartition)
      model.PartitionColumn = GetDependencyRef(DbObjectType.Column, null, reader, "partition_column");

    model.IsDefaultFileGroup = ModelResolver.GetValueOrDefault<bool>(reader, "filegroup_default", false);
  }

  #endregion
}
