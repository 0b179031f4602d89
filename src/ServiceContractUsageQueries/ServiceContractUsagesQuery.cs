/*
 * Links each service to the contracts it uses. BeforeFetch loads the service collection once. Each
 * Read then finds or adds the row's service in that collection and adds a reference to the
 * contract, resolved by name.
 */
using System.Text;
using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Interfaces;
using Devart.SytaTor.Repository;
using Devart.SytaTor.Utils;
using DbObjectReaders;
using ModelResolution;

namespace ServiceContractUsageQueries
{
	internal class ServiceContractUsagesQuery : DbObjectReader
	{
		public ServiceContractUsagesQuery() : base("Service Contracts") { }

		public override string GetQuery(string specialOption)
		{
			// Rows are ordered by service_id, so one service's contracts arrive together, and only
			// service ids above 65535 are read.
			return @"SELECT
  ss.name AS service_name,
  c.name AS contract_name
FROM
  sys.service_contract_usages AS scu WITH(NOLOCK)
INNER JOIN sys.service_contracts as c WITH(NOLOCK)
  ON scu.service_contract_id = c.service_contract_id
LEFT JOIN sys.services AS ss
  ON ss.service_id = scu.service_id
WHERE
  scu.service_id > 65535
ORDER BY
  scu.service_id, c.name";
		}

        /// <summary>
        /// _services stays null until BeforeFetch runs. _servicePosition is passed by ref to
        /// GetOrAddService and keeps its value across Read calls.
        /// </summary>
        private IDescribeModelCollection _services;
        private int _servicePosition = 0;

        public override void BeforeFetch()
        {
            base.BeforeFetch();
            _services = Context.GetCollection((IServerReader)this, DbObjectType.Service);
        }

		public override void Read(IDataReader reader)
		{
			string serviceName = reader.GetString(reader.GetOrdinal("service_name"));

            ModelResolver.GetOrAddService(_services, serviceName, ref _servicePosition).AddReference(GetDbObject(reader.GetString(reader.GetOrdinal("contract_name")), DbObjectType.Contract, "Contract"));
		}
	}
}
