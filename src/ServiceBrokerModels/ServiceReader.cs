/*
 * Reads Service Broker services, skipping ids up to 65535 through the query filter. Each row
 * becomes a SqlServiceModel that references its queue by schema and name. The base Read then sets
 * the name, the database parent and the owner.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;
using Devart.SytaTor;
using Devart.SytaTor.Repository;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using AuthorizableModels;


namespace ServiceBrokerModels
{
	class ServiceReader : NamedFetcherBase
	{
		public ServiceReader()
			: base("Services"){}
		public override string GetQuery(string options)
		{
			return @"SELECT
  s.service_id,
  s.name,
  p.name AS owner,
  q.name AS queue_name,
  sc.name AS queue_schema
FROM
  sys.services AS s WITH(NOLOCK)
LEFT JOIN sys.database_principals AS p WITH(NOLOCK)
  ON p.principal_id = s.principal_id
LEFT JOIN sys.service_queues AS q WITH(NOLOCK)
  ON q.object_id = s.service_queue_id
LEFT JOIN sys.schemas as sc WITH(NOLOCK)
  ON q.schema_id = sc.schema_id
WHERE
  s.service_id > 65535";
		}

		public override void Read(IDataReader rdr)
		{
			// The queue is referenced as a schema-qualified Queue object, built from the
			// queue_schema and queue_name columns.
			SqlServiceModel service = new SqlServiceModel(new ObjectModelName(Context.NameConverter), GetModelRetriever());
			service.AddReference(GetReferenceUID(rdr.GetString(rdr.GetOrdinal("queue_schema")), rdr.GetString(rdr.GetOrdinal("queue_name")), DbObjectType.Queue, "Queue"));
			this.Read(service, rdr);
		}
	}
}
