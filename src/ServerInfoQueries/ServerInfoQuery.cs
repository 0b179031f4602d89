/*
 * Collects server-wide settings into the root server model from one batch of result sets. GetQuery
 * builds the batch with version checks. It starts with a row of SERVERPROPERTY values, then adds a
 * product name on Azure, or a registry-read root folder plus xp_msver rows elsewhere. Next come
 * configuration id/value pairs, the default and full-text language names, and on some versions the
 * full-text upgrade option. Read walks these sets in the same order with NextResult, so any SELECT
 * added, removed or moved in GetQuery must be matched in Read, or later sets land in the wrong
 * fields.
 */
using System.Text;
using System.Data;

using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Interfaces;
using Devart.SytaTor.Utils;

using Devart.SytaTor.Data.SqlServer;
using DbObjectReaders;


namespace ServerInfoQueries
{
	internal class ServerInfoQuery : DbObjectReader
	{
		public ServerInfoQuery() : base("Server") { }

		public override string GetQuery(string specialOption)
		{
			StringBuilder queryBuilder = new StringBuilder();
			// Read takes these eight values by position, 0 to 7, so their order here must stay in
			// step with Read.
			queryBuilder.AppendLine(@"SELECT
SERVERPROPERTY('ProductLevel'),
SERVERPROPERTY('Edition'),
SERVERPROPERTY('EngineEdition'),
SERVERPROPERTY('IsClustered'), 
SERVERPROPERTY('Collation'),  
SERVERPROPERTY('InstanceDefaultDataPath'), 
SERVERPROPERTY('InstanceDefaultLogPath'),
SERVERPROPERTY('ProductVersion');");

            if (IsAzure())
            {
                // Takes @@version up to and including the space before the first " (". For "Abc
                // Def (X)", CHARINDEX gives 8 and the result is "Abc Def ". With no " (" present,
                // CHARINDEX gives 0 and the result is an empty string.
                queryBuilder.AppendLine(@"SELECT LEFT(@@version, CHARINDEX(' (', @@version)) ProductName;");
            }
            else
            {
                // This branch yields two result sets, the root folder and the xp_msver rows, while
                // the Azure branch yields one. Read checks IsAzure again so it consumes the right
                // number.
                queryBuilder.AppendLine(@"DECLARE @root_folder nvarchar(128); 
EXECUTE [master].[dbo].[xp_instance_regread]
  @rootkey = N'HKEY_LOCAL_MACHINE',
  @key = N'SOFTWARE\Microsoft\MSSQLSERVER\Setup',
  @value_name = N'SQLDataRoot',
  @value = @root_folder OUTPUT;
SELECT @root_folder;")
							 .AppendLine("EXEC xp_msver;");
            }

			if (IsSqlServer2005OrLater())
			{
				// Both branches return the same id and value aliases and the same two language
				// lookups, so Read handles them alike. Setting 124 is matched on langid and 1126
				// on lcid.
				queryBuilder.AppendLine(@"SELECT
  configuration_id AS id
 ,value_in_use AS value
FROM sys.configurations;")
				.AppendLine(@"SELECT
  s.name
FROM sys.configurations c
INNER JOIN sys.syslanguages s
  ON c.value = s.langid
WHERE configuration_id = 124;")
				.AppendLine(@"SELECT
  s.name
FROM sys.configurations c
INNER JOIN sys.syslanguages s
  ON c.value = s.lcid
WHERE configuration_id = 1126;");
			}
			else
			{
				queryBuilder.AppendLine(@"SELECT
  config AS id
  ,value AS value
FROM sysconfigures;")
				.AppendLine(@"SELECT
  s.name
FROM sysconfigures c
INNER JOIN syslanguages s
  ON c.value = s.langid
WHERE c.config = 124;")
				.AppendLine(@"SELECT
  s.name
FROM sysconfigures c
INNER JOIN syslanguages s
  ON c.value = s.lcid
WHERE c.config = 1126;");
			}

            if (!IsAzure() && !IsSqlServer2000() && IsSqlServer2008OrLater())
            {
                // The IF runs the procedure only when full-text is installed, so on other servers
                // no result set is added.
                queryBuilder.AppendLine("if 1 = (SELECT FULLTEXTSERVICEPROPERTY('IsFullTextInstalled'))");
				queryBuilder.AppendLine("EXEC sp_fulltext_service 'upgrade_option'");
			}

			return queryBuilder.ToString();
		}

		public override void Read(IDataReader reader)
		{
            // This fills the root server model the context already holds rather than creating one.
            // Columns are read without calling reader.Read, so the caller must have positioned the
            // reader on the first row.
            SqlServerModel serverModel = (SqlServerModel)Context.GetRootModel(DbObjectType.Server);
			IServerInformation serverInfo = Context.ServerInfo;

			serverModel.ServerVersion = serverInfo.ServerVersionNumber;
			serverModel.ProductLevel = reader.GetString(0);
			serverModel.Edition = reader.GetString(1);
			serverModel.EngineEdition = reader.GetInt32(2);
			// IsClustered becomes null when the property is NULL, true for 1, and false for any
			// other number.
			serverModel.IsClustered = reader.IsDBNull(3) ? null : (bool?)(reader.GetInt32(3) == 1);
			serverModel.CollationName = reader.GetString(4);
			serverModel.DefaultDataLocation = reader.IsDBNull(5) ? null : reader.GetString(5);
			serverModel.DefaultLogLocation = reader.IsDBNull(6) ? null : reader.GetString(6);
			serverModel.ProductVersion = reader.GetString(7);
			serverModel.DefaultBackupLocation = (string)serverInfo.GetProperty("DefaultBackupPath");
			serverModel.IsAzure = IsAzure();

			// Location is cast through object to IServerLocation. The default database and server
			// name come from its connection, not from the query.
			serverModel.DefaultDatabase = ((IServerLocation)(object)serverModel.Location).Connection.Database;
			serverModel.ServerName = ((IServerLocation)(object)serverModel.Location).Connection.DataConnection.Name;

            if (IsAzure())
            {
                if (reader.NextResult())
                {
                    if (reader.Read())
                    {
                        serverModel.ProductName = reader.GetString(0);
                    }
                }
            }
            else
            {
                if (reader.NextResult())
                {
                    if (reader.Read())
                    {
                        serverModel.RootDirectory = reader.GetString(0);
                    }
                }

                if (reader.NextResult())
                {
                    // Each xp_msver row is keyed by its id in column 0. Text values are read from
                    // column 3 and counts from column 2, and any id outside the listed cases is
                    // skipped.
                    while (reader.Read())
                    {
                        int id = reader.GetInt32(0);
                        switch (id)
                        {
                            case 1:
                                serverModel.ProductName = reader.GetString(3);
                                break;
                            case 3:
                                serverModel.Language = reader.GetString(3);
                                break;
                            case 4:
                                serverModel.Platform = reader.GetString(3);
                                break;
                            case 15:
                                serverModel.WindowsVersion = reader.GetString(3);
                                break;
                            case 16:
                                serverModel.ProcessorCount = reader.GetInt32(2);
                                break;
                            case 19:
                                serverModel.PhysicalMemory = reader.GetInt32(2);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }

            // Configuration rows carry the id in column 0 and the value in column 1. On/off
            // settings become true only when the value equals 1, so for example 0 gives false.
            // Unlisted ids are ignored.
            if (reader.NextResult())
			{
				while (reader.Read())
				{
					long id = reader.GetInt32(0);
					switch (id)
					{
						case 101:
							serverModel.MaxRecoveryInterval = reader.GetInt32(1);
							break;
						case 109:
							serverModel.DefaultFillFactor = reader.GetInt32(1);
							break;
						case 106:
							serverModel.NumberOfLocks = reader.GetInt32(1);
							break;
						case 115:
							serverModel.NestedTriggersEnabled = reader.GetInt32(1) == 1;
							break;
						case 116:
							serverModel.RecursionTriggersEnabled = reader.GetInt32(1) == 1;
							break;
						case 505:
							serverModel.NetworkPacketSize = reader.GetInt32(1);
							break;
						case 1126:
							serverModel.DefaultFulltextLanguageLCID = reader.GetInt32(1);
							break;
						case 1127:
							serverModel.TwoDigitYearCutoff = reader.GetInt32(1);
							break;
						case 1519:
							serverModel.RemoteLoginTimeout = reader.GetInt32(1);
							break;
						case 1531:
							serverModel.CursorThreshold = reader.GetInt32(1);
							break;
						case 1536:
							serverModel.MaxTextReplicationSize = reader.GetInt32(1);
							break;
						case 1537:
							serverModel.MediaRetention = reader.GetInt32(1);
							break;
						case 1538:
							serverModel.ParallelismCostThreshold = reader.GetInt32(1);
							break;
						case 1547:
							serverModel.ScanForStartupStoredProcedures = reader.GetInt32(1) == 1;
							break;
						case 1555:
							serverModel.TransformNoiseWords = reader.GetInt32(1) == 1;
							break;
						case 1569:
							serverModel.BlockedProcessThreshold = reader.GetInt32(1);
							break;
						case 16391:
							serverModel.AdHocDistributedQueriesEnabled = reader.GetInt32(1) == 1;
							break;
						case 1579:
							serverModel.BackupCompressionEnabled = reader.GetInt32(1) == 1;
							break;
						case 1580:
							serverModel.FilestreamAccessLevel = (FilestreamAccessLevel)reader.GetInt32(1);
							break;
						default:
							break;
					}
				}
			}

			// Only the first row of each language result set is used, and an empty set leaves the
			// property unchanged.
			if (reader.NextResult())
			{
				if (reader.Read())
				{
					serverModel.DefaultLanguage = reader.GetString(0);
				}
			}

			if (reader.NextResult())
			{
				if (reader.Read())
				{
					serverModel.DefaultFulltextLanguage = reader.GetString(0);
				}
			}

            // If the batch added no upgrade-option set, NextResult returns false and
            // FullTextUpgrade stays unset. Otherwise column 1 of the first row is cast to the
            // enum.
            if (!IsAzure() && !IsSqlServer2000())
            {
                if (reader.NextResult())
				{
					if (reader.Read())
					{
						serverModel.FullTextUpgrade = (FullTextUpgrade)reader.GetInt32(1);
					}
				}
			}
		}
	}
}
