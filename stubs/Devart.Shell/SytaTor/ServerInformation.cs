// Stand-in for the product family's server information: what a connection's server tells about
// itself (version, edition, features, settings), read once from the server.
using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor.Repository;

namespace Devart.SytaTor
{
	public interface IServerInformation
	{
		/// <summary>
		/// major * 1000000 + minor * 10000 + build, e.g. 11002100 for 11.0.2100.60.
		/// </summary>
		int ServerVersionNumber { get; }
		bool IsPropertySupported(string name);
		object GetProperty(string name, params object[] arguments);
	}
}

namespace Devart.SytaTor.Interfaces
{
	/// <summary>
	/// Where models read from a server come from.
	/// </summary>
	public interface IServerLocation : ILocation
	{
		IDbObjectSourceConnection Connection { get; }
	}
}

namespace Devart.SytaTor.Data.SqlServer
{
	/// <summary>
	/// The information of a SQL Server: its version, whether it is SQL Azure (engine edition 5),
	/// its name and default backup folder, and the features its version has.
	/// </summary>
	public sealed class SqlServerInformation : IServerInformation
	{
		private const string Batch = @"SELECT SERVERPROPERTY('ProductVersion'), SERVERPROPERTY('EngineEdition'), SERVERPROPERTY('ServerName');";
		private const string BackupFolder = @"DECLARE @folder nvarchar(512);
EXECUTE [master].[dbo].[xp_instance_regread] @rootkey = N'HKEY_LOCAL_MACHINE', @key = N'Software\Microsoft\MSSQLServer\MSSQLServer', @value_name = N'BackupDirectory', @value = @folder OUTPUT;
SELECT @folder;";

		// The least version each feature needs, and whether SQL Azure lacks it.
		private static readonly Dictionary<string, Tuple<int, bool>> Features = new Dictionary<string, Tuple<int, bool>>
		{
			{ "XmlType", Tuple.Create(9000000, false) },
			{ "SupportsSpatial", Tuple.Create(10000000, false) },
			{ "SupportsColumnstoreIndex", Tuple.Create(11000000, true) },
			{ "SupportsMemoryOptimizedData", Tuple.Create(12000000, true) },
		};

		private readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public SqlServerInformation(IDataConnectionSupport connection)
		{
			IDbConnection db = connection.LockIDbConnection(null);
			try
			{
				using (IDbCommand command = db.CreateCommand())
				{
					command.CommandText = Batch;
					using (IDataReader reader = command.ExecuteReader())
					{
						reader.Read();
						string[] version = Convert.ToString(reader.GetValue(0)).Split('.');
						ServerVersionNumber = int.Parse(version[0]) * 1000000 + (version.Length > 1 ? int.Parse(version[1]) * 10000 : 0) + (version.Length > 2 ? int.Parse(version[2]) : 0);
						properties["IsSqlAzure"] = !reader.IsDBNull(1) && Convert.ToInt32(reader.GetValue(1)) == 5;
						properties["ServerName"] = reader.IsDBNull(2) ? connection.DataConnection.Name : Convert.ToString(reader.GetValue(2));
					}
					properties["IsBackup"] = false;
					properties["DefaultBackupPath"] = null;
					if (!(bool)properties["IsSqlAzure"])
					{
						command.CommandText = BackupFolder;
						object folder = command.ExecuteScalar();
						properties["DefaultBackupPath"] = folder is DBNull ? null : folder;
					}
				}
			}
			finally
			{
				connection.UnlockIDbConnection(db, false);
			}
		}

		public int ServerVersionNumber { get; private set; }

		public bool IsPropertySupported(string name)
		{
			Tuple<int, bool> feature;
			if (Features.TryGetValue(name, out feature))
				return ServerVersionNumber >= feature.Item1 && !(feature.Item2 && (bool)properties["IsSqlAzure"]);
			return properties.ContainsKey(name);
		}

		/// <summary>
		/// Throws for a property the server information does not have.
		/// </summary>
		public object GetProperty(string name, params object[] arguments)
		{
			object value;
			if (!properties.TryGetValue(name, out value))
				throw new ArgumentException("The server has no property " + name + ".", nameof(name));
			return value;
		}
	}
}
