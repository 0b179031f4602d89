using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;

using SchemaScopedReport;

namespace ServiceQueues
{
  internal class QueueLoader : MetadataLoaderBase
  {
    private const byte ReceiveEnabledPropertyKey = 134;

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public QueueLoader()
      : base("Queues")
    {
    }

    /// <summary>
    /// Gets a query to enumerate the objects.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override string GetQuery(string filter)
    {
      return this.PreprocessQuery(
@"SELECT
  q.name,
  q.is_enqueue_enabled,
  q.is_receive_enabled,
  q.is_retention_enabled,
  q.max_readers,
  q.is_activation_enabled,
  q.activation_procedure,
#if(is_2008R2)#
  q.is_poison_message_handling_enabled,
#endif#
  p.name AS execution_user_name,
  s.name AS schema_name,
  fg.name AS filegroup_name,
  fg.is_default
FROM sys.service_queues AS q WITH(NOLOCK)
INNER JOIN sys.schemas AS s WITH(NOLOCK)
  ON q.schema_id = s.schema_id
LEFT JOIN sys.database_principals AS p WITH(NOLOCK)
  ON q.execute_as_principal_id = p.principal_id
LEFT JOIN sys.database_principals pr WITH(NOLOCK)
  ON pr.principal_id = q.principal_id
LEFT JOIN sys.data_spaces ds WITH (NOLOCK)
  ON q.object_id = ds.data_space_id
LEFT JOIN sys.internal_tables AS it WITH(NOLOCK)
  ON q.object_id = it.parent_object_id
LEFT JOIN sys.indexes AS ind WITH(NOLOCK)
  ON ind.object_id = it.object_id and ind.index_id < 2
LEFT JOIN sys.filegroups AS fg WITH(NOLOCK)
  ON fg.data_space_id = ind.data_space_id
WHERE q.is_ms_shipped = 0
ORDER BY q.object_id", new KeyValuePair<string, object>[] { this.Is2008R2Variable() });
    }

    /// <summary>
    /// Reads an object from the reader and initializes the model.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void Read(IDataReader reader)
    {
      // create the model
      SqlQueueModel queue = new SqlQueueModel(new Devart.SytaTor.DbObjectModels.ObjectModelName(this.Context.NameConverter), this.GetModelCache());

      // properties
      queue.QueueStatus = reader.GetBoolean(reader.GetOrdinal("is_enqueue_enabled"));
      queue.Retention = reader.GetBoolean(reader.GetOrdinal("is_retention_enabled"));
      queue.MaxQueueReaders = reader.GetInt16(reader.GetOrdinal("max_readers"));
      queue.ActivationStatus = reader.GetBoolean(reader.GetOrdinal("is_activation_enabled"));
      if (this.IsSqlServer2008R2OrGreater())
      {
        queue.PoisonMessageHandling = reader.GetBoolean(reader.GetOrdinal("is_poison_message_handling_enabled"));
      }
      queue.ExecuteAs = reader.GetString(reader.GetOrdinal("execution_user_name"));

      // name
      queue.Name = reader.GetString(reader.GetOrdinal("name"));

      // reference to activation procedure
      string procName = reader.GetString(reader.GetOrdinal("activation_procedure"));
      // cannot use the procedure because it may not exist in the cache yet
      if (!string.IsNullOrEmpty(procName))
      {
        // Note! activation_procedure is stored as a SQL name, therefore P.NAME producer can 
        // produce not valid procedure name because it can cut the name. Anyway since the 
        // activation procedure is a procedure, p.name reference will resolve it correctly
        string[] parts = this.Context.NameConverter.Split(procName, true);

        queue.AddReference(this.CreateReference(parts[0], parts[1], DbObjectType.Procedure, "TargetProcedure"));
      }

      // filegroup
      queue.AddReference(this.CreateReference(reader.GetString(reader.GetOrdinal("filegroup_name")), DbObjectType.FileGroup, "Storage"));

      // parent
      this.AttachToSchema(queue, reader.GetString(reader.GetOrdinal("schema_name")));

      // has messages
      queue.Properties.SetProperty<bool>(ReceiveEnabledPropertyKey, reader.GetBoolean(reader.GetOrdinal("is_receive_enabled")));
    }
  }
}
