using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using DbObjectReaders;
using ModelResolution;

namespace DatabaseReaders
{
    /// <summary>
    /// Reads the server's databases with their options and state from sys.databases, one
    /// database model per row under the server.
    /// </summary>
    internal class SqlServerDatabaseReader : DbObjectReader
    {
        private static readonly Dictionary<string, RestrictAccess> UserAccess = new Dictionary<string, RestrictAccess>
        {
            { "MULTI_USER", RestrictAccess.Multi },
            { "SINGLE_USER", RestrictAccess.Single },
            { "RESTRICTED_USER", RestrictAccess.Restricted },
        };

        public SqlServerDatabaseReader()
            : base("Databases")
        {
        }

        public override string GetQuery(string database)
        {
            if (IsSqlAzure())
            {
                return Queries.DatabasesAzure;
            }
            if (IsSqlServer2012())
            {
                return Queries.Databases2012;
            }
            if (IsSqlServer2008())
            {
                return Queries.Databases2008;
            }
            if (IsSqlServer2005())
            {
                return Queries.Databases2005;
            }
            return Queries.Databases2000;
        }

        /// <summary>
        /// Options a query of the server's version lacks are left unset (null where the
        /// documentation shows them as not supported); database ids 1 to 4 are the system
        /// databases.
        /// </summary>
        public override void Read(IDataReader reader)
        {
            SqlDatabaseModel model = new SqlDatabaseModel(new ObjectModelName(Context.NameConverter), GetLocation());
            model.Name = reader.GetString(reader.GetOrdinal("name"));
            model.ModelName.Parts.Add("name", model.Name);
            model.IsSystem = reader.Get("database_id", 0) <= 4;
            model.CreateDate = reader.Get("create_date", DateTime.MinValue);
            model.CompatibilityLevel = reader.Get("compatibility_level", 0);
            // SQL Azure names no owner; the reference is there all the same, without a name.
            model.Owner = CreateReference(reader.Get<string>("principal_name", null), DbObjectType.Login, "DatabaseOwner");
            model.CollationName = reader.Get<string>("collation_name", null);
            model.Edition = reader.Get<string>("Edition", null);
            model.MaxSize = new UnitByte(reader.Get("MaxSize", 0L) / 1048576, "MB");
            RestrictAccess access;
            UserAccess.TryGetValue(reader.Get("user_access_desc", string.Empty), out access);
            model.UserAccess = access;
            model.Recovery = reader.Get<string>("recovery", null);
            model.PageVerify = reader.Get<string>("page_verify", null);
            int? containment = reader.Get<int?>("containment", null);
            model.Containment = containment == null ? null : containment == 0 ? "NONE" : "PARTIAL";
            model.DefaultLanguage = reader.Get<string>("default_language_name", null);
            model.DefaultFulltextLanguage = reader.Get<string>("default_fulltext_language_name", null);
            model.ServiceBrokerInstance = reader.Get("service_broker_guid", Guid.Empty);
            model.LogReuseWait = reader.Get("log_reuse_wait", 0);
            model.IsSnapshot = reader.Get("source_database_id", 0) != 0;
            model.IsSnapshotIsolation = reader.Get("snapshot_isolation_state", 0) == 1;
            model.IsReadOnly = reader.Get("is_read_only", false);
            model.IsOffline = reader.Get("is_offline", false);
            model.IsRestoring = reader.Get("is_restoring", false);
            model.IsRecovering = reader.Get("is_recovering", false);
            model.IsRecoveryPending = reader.Get("is_recovery_pending", false);
            model.IsSuspect = reader.Get("is_suspect", false);
            model.IsEmergency = reader.Get("is_emergency", false);
            model.IsInStandby = reader.Get("is_in_standby", false);
            model.IsShutdownCleanly = reader.Get<bool?>("is_cleanly_shutdown", null);
            model.IsSupplementalLoggingEnabled = reader.Get<bool?>("is_supplemental_logging_enabled", null);
            model.ChangeDataCaptureEnabled = reader.Get<bool?>("is_cdc_enabled", null);
            model.HasEncryptedMasterKey = reader.Get<bool?>("is_master_key_encrypted_by_server", null);
            model.IsAutoCreateStats = reader.Get("is_auto_create_stats_on", false);
            model.IsAutoUpdateStats = reader.Get("is_auto_update_stats_on", false);
            model.IsAutoUpdateStatsAsync = reader.Get("is_auto_update_stats_async_on", false);
            model.IsAnsiNullDefault = reader.Get("is_ansi_null_default_on", false);
            model.IsAnsiNulls = reader.Get("is_ansi_nulls_on", false);
            model.IsAnsiPadding = reader.Get("is_ansi_padding_on", false);
            model.IsAnsiWarnings = reader.Get("is_ansi_warnings_on", false);
            model.IsArithabort = reader.Get("is_arithabort_on", false);
            model.IsConcatNullYieldsNull = reader.Get("is_concat_null_yields_null_on", false);
            model.IsNumericRoundabort = reader.Get("is_numeric_roundabort_on", false);
            model.IsQuotedIdentifier = reader.Get("is_quoted_identifier_on", false);
            model.IsRecursiveTriggers = reader.Get("is_recursive_triggers_on", false);
            model.IsDateCorrelation = reader.Get("is_date_correlation_on", false);
            model.IsParameterizationForced = reader.Get("is_parameterization_forced", false);
            model.IsEncrypted = reader.Get("is_encrypted", false);
            model.IsTrustworthy = reader.Get("is_trustworthy_on", false);
            model.IsDbChaining = reader.Get("is_db_chaining_on", false);
            model.IsPublished = reader.Get<bool?>("is_published", null);
            model.IsMergePublished = reader.Get<bool?>("is_merge_published", null);
            model.IsDistributor = reader.Get<bool?>("is_distributor", null);
            model.IsSyncWithBackup = reader.Get<bool?>("is_sync_with_backup", null);
            model.IsReadCommitedSnapshot = reader.Get("is_read_committed_snapshot_on", false);
            model.IsFulltextEnabled = reader.Get("is_fulltext_enabled", false);
            model.IsBrokerEnabled = reader.Get("is_broker_enabled", false);
            model.IsHonorBrokerPriority = reader.Get("is_honor_broker_priority_on", false);
            model.IsAutoShrink = reader.Get("is_auto_shrink_on", false);
            model.IsAutoClose = reader.Get("is_auto_close_on", false);
            model.IsCursorCloseOnCommit = reader.Get("is_cursor_close_on_commit_on", false);
            model.IsCursorDefaultLocal = reader.Get("is_cursor_default_local", false);
            AddModel(model, DbObjectType.Server);
        }
    }
}
