/*
 * Fills in the message usages of Service Broker contracts. The contracts are taken from the
 * collection that Context returns for DbObjectType.Contract. BeforeFetch obtains that collection,
 * so it must run before any Read. Each query row pairs one contract with one message type. Read
 * looks up the contract by name, records who may send that message type, and adds a reference to
 * the message type.
 */
using System;
using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using DbObjectReaders;
using ModelResolution;

namespace SqlServer.ContractMessages
{
	internal class ContractMessagesReader : DbObjectReader
	{
		private IDescribeModelCollection _collection;
		/// <summary>
		/// _id is passed by ref to GetDescriptor on every row, so its value carries over from one
		/// row to the next.
		/// </summary>
		private Int32 _id;

		public ContractMessagesReader() : base("Contract Messages")
		{
		}

		public override void BeforeFetch()
		{
			base.BeforeFetch();
			_collection = Context.GetCollection((IServerReader) this, DbObjectType.Contract);
		}

		public override string GetQuery(string schemaName)
		{
			return @"SELECT
  cmu.is_sent_by_initiator,
  cmu.is_sent_by_target,
  mt.name AS message_type_name,
  sc.name
FROM
  sys.service_contract_message_usages AS cmu WITH(NOLOCK)
LEFT JOIN sys.service_message_types as mt WITH(NOLOCK)
  ON cmu.message_type_id = mt.message_type_id
INNER JOIN sys.service_contracts AS sc
  ON sc.service_contract_id = cmu.service_contract_id
WHERE
  cmu.service_contract_id > 65535
ORDER BY
  cmu.service_contract_id, mt.name";
		}

		public override void Read(IDataReader reader)
		{
			var contract = (SqlContractModel) ModelResolver.GetDescriptor(_collection, reader.GetString(reader.GetOrdinal("name")), ref _id);
			var mt = reader.GetString(reader.GetOrdinal("message_type_name"));
			var sendByType = CalcSendByType(reader.GetBoolean(reader.GetOrdinal("is_sent_by_initiator")),
			reader.GetBoolean(reader.GetOrdinal("is_sent_by_target")));
			contract.MessageUsages.Add(mt, sendByType);
			contract.AddReference(GetReference(mt, DbObjectType.MessageType, null));
		}

		/// <summary>
		/// Both flags true gives Any, and only the initiator flag gives Initiator. Anything else,
		/// including both flags false, gives Target.
		/// </summary>
		private SendByType CalcSendByType(Boolean sendByInitiator, Boolean sendByTarget)
		{
			if (sendByInitiator && sendByTarget)
			{
				return SendByType.Any;
			}

			if (sendByInitiator)
			{
				return SendByType.Initiator;
			}

			return SendByType.Target;
		}
	}
}
