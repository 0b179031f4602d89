/*
 * Reads Service Broker contracts with an id above 65535 from sys.service_contracts, ordered by id,
 * together with the owning principal's name (NULL when there is none). Read creates a
 * SqlContractModel and hands it, with the row, to the base Read.
 */
using System.Data;

using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using AuthorizableModels;

namespace SqlServer.Contracts
{
	internal class ContractsReader : NamedFetcherBase
	{
		public ContractsReader() : base("Contracts")
		{
		}

		public override string GetQuery(string schemaName)
		{
			return @"SELECT
  sc.service_contract_id,
  sc.name,
  p.name AS owner
FROM
  sys.service_contracts AS sc WITH(NOLOCK)
LEFT JOIN sys.database_principals as p WITH(NOLOCK)
  ON p.principal_id = sc.principal_id
WHERE
  sc.service_contract_id > 65535
ORDER BY
  sc.service_contract_id";
		}

		public override void Read(IDataReader reader)
		{
			var model = new SqlContractModel(new ObjectModelName(Context.NameConverter), GetModelInfo());
			Read(model, reader);
		}
	}
}
