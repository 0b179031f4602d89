// Stand-ins for the product family's connection layer: a connection to a server, kept by the
// shell's connection service.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using Devart.SytaTor;

namespace Devart.SytaTor
{
	public interface IDataConnectionSupport
	{
		IDataConnection DataConnection { get; }
	}

	public interface IDataConnection
	{
		Guid Id { get; }
		string Name { get; }
		Guid ProviderId { get; }
		string ConnectionString { get; }
		IDataConnectionSupport ConnectionSupport { get; }
	}

	/// <summary>
	/// A connection named by the server its connection string names.
	/// </summary>
	public sealed class DataConnection : IDataConnection, IDataConnectionSupport
	{
		public DataConnection(Guid providerId, string connectionString)
		{
			Id = Guid.NewGuid();
			ProviderId = providerId;
			ConnectionString = connectionString;
			DbConnectionStringBuilder builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
			object server;
			Name = builder.TryGetValue("Data Source", out server) || builder.TryGetValue("Server", out server) ? Convert.ToString(server) : connectionString;
		}

		public Guid Id { get; private set; }
		public string Name { get; private set; }
		public Guid ProviderId { get; private set; }
		public string ConnectionString { get; private set; }

		public IDataConnectionSupport ConnectionSupport
		{
			get { return this; }
		}

		IDataConnection IDataConnectionSupport.DataConnection
		{
			get { return this; }
		}
	}
}

namespace Devart.Shell
{
	/// <summary>
	/// The connections the studio keeps.
	/// </summary>
	public interface IDataConnectionService
	{
		IEnumerable<IDataConnection> Connections { get; }

		/// <summary>
		/// The kept connection of the provider with this connection string, else a new one that is
		/// then kept.
		/// </summary>
		IDataConnection AddConnection(Guid providerId, string connectionString);
	}

	internal sealed class DataConnectionService : IDataConnectionService
	{
		private readonly List<IDataConnection> connections = new List<IDataConnection>();

		public IEnumerable<IDataConnection> Connections
		{
			get { return connections.ToArray(); }
		}

		public IDataConnection AddConnection(Guid providerId, string connectionString)
		{
			IDataConnection connection = connections.FirstOrDefault(c => c.ProviderId == providerId && c.ConnectionString == connectionString);
			if (connection == null)
			{
				connection = new DataConnection(providerId, connectionString);
				connections.Add(connection);
			}
			return connection;
		}
	}
}
