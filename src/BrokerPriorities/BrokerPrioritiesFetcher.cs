/*
 * Builds Service Broker conversation priority models on SQL Server 2008 or later. GetQuery joins
 * each priority to its contract name and local service name, leaving out rows with a priority_id
 * of 65535 or less. Read copies the remote service and the priority level, and adds a reference
 * for a contract or local service only when its name is present. It then passes the model to the
 * base Read.
 */
using System;
using System.Data;
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Utils;
using DatabaseObjectModels;

namespace BrokerPriorities
{
    internal class BrokerPrioritiesFetcher : ExtendedPropertyLoaderBase
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BrokerPrioritiesFetcher() : base("Broker Priorities")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string GetQuery(string database = null)
        {
            if (IsSql2008OrLater())
            {
                // Rows are ordered by contract id rather than by priority name.
                return "SELECT\r\n  cp.name,\r\n  cp.remote_service_name,\r\n  cp.priority,\r\n  sc.name AS contract_name,\r\n  s.name AS local_service_name\r\nFROM sys.conversation_priorities AS cp WITH(NOLOCK)\r\nLEFT JOIN sys.service_contracts AS sc WITH(NOLOCK)\r\n  ON sc.service_contract_id = cp.service_contract_id\r\nLEFT JOIN sys.services AS s WITH(NOLOCK)\r\n  ON s.service_id = cp.local_service_id\r\nWHERE cp.priority_id > 65535\r\nORDER BY cp.service_contract_id";
            }
            throw new NotSupportedException();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Read(IDataReader dr)
        {
            SqlBrokerPriorityModel sqlBrokerPriorityModel = new SqlBrokerPriorityModel(new ObjectModelName(Context.NameConverter), GetParentModel());
            // contract_name and local_service_name come from left joins and may be null; null
            // columns are read as null, so the empty checks below filter both null and empty names.
            string contractName = dr.IsDBNull(dr.GetOrdinal("contract_name")) ? null : dr.GetString(dr.GetOrdinal("contract_name"));
            string localServiceName = dr.IsDBNull(dr.GetOrdinal("local_service_name")) ? null : dr.GetString(dr.GetOrdinal("local_service_name"));
            sqlBrokerPriorityModel.RemoteService = dr.IsDBNull(dr.GetOrdinal("remote_service_name")) ? null : dr.GetString(dr.GetOrdinal("remote_service_name"));
            // The priority is read with GetInt32 and has no DBNull check, so a null priority would
            // throw here.
            sqlBrokerPriorityModel.PriorityLevel = dr.GetInt32(dr.GetOrdinal("priority"));
            if (!string.IsNullOrEmpty(contractName))
            {
                // Because of the empty check, a priority without a contract gets no Contract
                // reference, rather than one with an empty name.
                sqlBrokerPriorityModel.AddReference(CreateReference(contractName, DbObjectType.Contract, "Contract"));
            }
            if (!string.IsNullOrEmpty(localServiceName))
            {
                sqlBrokerPriorityModel.AddReference(CreateReference(localServiceName, DbObjectType.Service, "Service"));
            }
            // The base Read runs last, after any references have been added to the model.
            Read(sqlBrokerPriorityModel, dr);
        }
    }
}
