// Stand-ins for the product family's SQL Server object models: one class per kind of object the
// readers fill, with the values they read, and the value types those hold.
using System;
using System.Collections.Generic;
using System.Data;
using Devart.SytaTor.DbObjectModels;

namespace Devart.SytaTor.DbObjectModels.SqlServer
{
	public partial class SqlServerModel : DbObjectModel
	{
		public SqlServerModel(ILocation location)
			: base(new ObjectModelName(null), location, DbObjectType.Server)
		{
		}

		public int ServerVersion { get; set; }
		public string ProductLevel { get; set; }
		public string Edition { get; set; }
		public int EngineEdition { get; set; }
		public bool? IsClustered { get; set; }
		public string CollationName { get; set; }
		public string DefaultDataLocation { get; set; }
		public string DefaultLogLocation { get; set; }
		public string ProductVersion { get; set; }
		public string DefaultBackupLocation { get; set; }
		public bool IsAzure { get; set; }
		public string DefaultDatabase { get; set; }
		public string ServerName { get; set; }
		public string ProductName { get; set; }
		public string RootDirectory { get; set; }
		public string Language { get; set; }
		public string Platform { get; set; }
		public string WindowsVersion { get; set; }
		public int? ProcessorCount { get; set; }
		public int? PhysicalMemory { get; set; }
		public int MaxRecoveryInterval { get; set; }
		public int DefaultFillFactor { get; set; }
		public int NumberOfLocks { get; set; }
		public bool? NestedTriggersEnabled { get; set; }
		public bool RecursionTriggersEnabled { get; set; }
		public int NetworkPacketSize { get; set; }
		public int DefaultFulltextLanguageLCID { get; set; }
		public int TwoDigitYearCutoff { get; set; }
		public int RemoteLoginTimeout { get; set; }
		public int CursorThreshold { get; set; }
		public int MaxTextReplicationSize { get; set; }
		public int MediaRetention { get; set; }
		public int ParallelismCostThreshold { get; set; }
		public bool ScanForStartupStoredProcedures { get; set; }
		public bool? TransformNoiseWords { get; set; }
		public int? BlockedProcessThreshold { get; set; }
		public bool? AdHocDistributedQueriesEnabled { get; set; }
		public bool? BackupCompressionEnabled { get; set; }
		public FilestreamAccessLevel FilestreamAccessLevel { get; set; }
		public string DefaultLanguage { get; set; }
		public string DefaultFulltextLanguage { get; set; }
		public FullTextUpgrade FullTextUpgrade { get; set; }
	}

	public partial class SqlDatabaseModel : DbObjectModel
	{
		public SqlDatabaseModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Database)
		{
		}

		public DateTime CreateDate { get; set; }
		public int CompatibilityLevel { get; set; }
		public string CollationName { get; set; }
		public string Edition { get; set; }
		public UnitByte MaxSize { get; set; }
		public RestrictAccess UserAccess { get; set; }
		public string Recovery { get; set; }
		public string PageVerify { get; set; }
		public string Containment { get; set; }
		public string DelayedDurability { get; set; }
		public string DefaultLanguage { get; set; }
		public string DefaultFulltextLanguage { get; set; }
		public Guid ServiceBrokerInstance { get; set; }
		public int LogReuseWait { get; set; }
		public bool IsSnapshot { get; set; }
		public bool IsReadOnly { get; set; }
		public bool IsOffline { get; set; }
		public bool IsRestoring { get; set; }
		public bool IsRecovering { get; set; }
		public bool IsRecoveryPending { get; set; }
		public bool IsSuspect { get; set; }
		public bool IsEmergency { get; set; }
		public bool IsInStandby { get; set; }
		public bool? IsShutdownCleanly { get; set; }
		public bool? IsSupplementalLoggingEnabled { get; set; }
		public bool? ChangeDataCaptureEnabled { get; set; }
		public bool? HasEncryptedMasterKey { get; set; }
		public bool IsAutoCreateStats { get; set; }
		public bool IsAutoUpdateStats { get; set; }
		public bool IsAutoUpdateStatsAsync { get; set; }
		public bool IsAnsiNullDefault { get; set; }
		public bool IsAnsiNulls { get; set; }
		public bool IsAnsiPadding { get; set; }
		public bool IsAnsiWarnings { get; set; }
		public bool IsArithabort { get; set; }
		public bool IsConcatNullYieldsNull { get; set; }
		public bool IsNumericRoundabort { get; set; }
		public bool IsQuotedIdentifier { get; set; }
		public bool IsRecursiveTriggers { get; set; }
		public bool IsDateCorrelation { get; set; }
		public bool IsParameterizationForced { get; set; }
		public bool IsEncrypted { get; set; }
		public bool IsTrustworthy { get; set; }
		public bool IsDbChaining { get; set; }
		public bool? IsPublished { get; set; }
		public bool? IsMergePublished { get; set; }
		public bool? IsDistributor { get; set; }
		public bool? IsSyncWithBackup { get; set; }
		public bool IsSnapshotIsolation { get; set; }
		public bool IsReadCommitedSnapshot { get; set; }
		public bool IsFulltextEnabled { get; set; }
		public bool IsBrokerEnabled { get; set; }
		public bool IsHonorBrokerPriority { get; set; }
		public bool IsAutoShrink { get; set; }
		public bool IsAutoClose { get; set; }
		public bool IsCursorCloseOnCommit { get; set; }
		public bool IsCursorDefaultLocal { get; set; }
		public string EncryptionAlgorithm { get; set; }
		public DateTime? LastBackupTime { get; set; }
		public DateTime? LastTransactionLogBackupTime { get; set; }
	}

	public partial class SqlLoginModel : SqlPrincipalModel
	{
		public SqlLoginModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Login)
		{
		}

		public bool IsHashedPassword { get; set; }
		public object Password { get; set; }
		public object SID { get; set; }
		public string DefaultLanguage { get; set; }
		public bool CheckPolicy { get; set; }
		public bool CheckExpiration { get; set; }
	}

	public abstract partial class SqlPrincipalModel : DbObjectModel
	{
		protected SqlPrincipalModel(ObjectModelName name, ILocation location, DbObjectType type)
			: base(name, location, type)
		{
		}

		public IDbObjectReference DefaultSchema { get; set; }
	}

	public partial class SqlUserModel : SqlPrincipalModel
	{
		public SqlUserModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.User)
		{
		}

		public bool IsWindowUser { get; set; }
		public string LoginName { get; set; }
		public string CertificateName { get; set; }
		public string AsymmetricKey { get; set; }
		public string DefaultLanguage { get; set; }
		public bool HasPassword { get; set; }
	}

	public partial class SqlApplicationRoleModel : SqlPrincipalModel
	{
		public SqlApplicationRoleModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.ApplicationRole)
		{
		}
	}

	public partial class SqlDatabaseRoleModel : SqlPrincipalModel
	{
		public SqlDatabaseRoleModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.DatabaseRole)
		{
		}
	}

	public partial class SqlSchemaModel : DbObjectModel
	{
		public SqlSchemaModel(ILocation location)
			: base(new ObjectModelName(null), location, DbObjectType.Schema)
		{
		}
	}

	public partial class SqlCertificateModel : DbObjectModel, ISqlAuthorizableModel
	{
		public SqlCertificateModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Certificate)
		{
		}

		public bool IsBeginDialog { get; set; }
		public string Subject { get; set; }
		public string StartDate { get; set; }
		public string ExpiryDate { get; set; }
		public string IssuerName { get; set; }
		public string KeyEncryptionType { get; set; }
		public string SerialNumber { get; set; }
		public string ThumbPrint { get; set; }
	}

	public partial class SqlAsymmetricKeyModel : DbObjectModel, ISqlAuthorizableModel
	{
		public SqlAsymmetricKeyModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.AsymmetricKey)
		{
		}

		public AsymmetricAlgorithm Algorithm { get; set; }
		public PrivateKeyEncryptionType EncryptionType { get; set; }
	}

	public partial class SqlSymmetricKeyModel : DbObjectModel, ISqlAuthorizableModel
	{
		public SqlSymmetricKeyModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.SymmetricKey)
		{
		}

		public SymmetricAlgorithm Algorithm { get; set; }
		public List<string> Passwords { get; set; } = new List<string>();
		public bool IsEncryptedByMasterKey { get; set; }
	}

	public partial class SqlSignatureModel : DbObjectModel
	{
		public SqlSignatureModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Unknown)
		{
		}

		public List<CryptoSpecItem> CryptoList { get; set; } = new List<CryptoSpecItem>();
		public bool IsCounter { get; set; }
	}

	public partial class SqlMessageTypeModel : DbObjectModel, ISqlAuthorizableModel
	{
		public SqlMessageTypeModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.MessageType)
		{
		}

		public MessageValidationType ValidationType { get; set; }
	}

	public partial class SqlContractModel : DbObjectModel, ISqlAuthorizableModel
	{
		public SqlContractModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Contract)
		{
		}

		public Dictionary<string, SendByType> MessageUsages { get; set; } = new Dictionary<string, SendByType>();
	}

	public partial class SqlServiceModel : DbObjectModel, ISqlAuthorizableModel
	{
		public SqlServiceModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Service)
		{
		}
	}

	public partial class SqlQueueModel : DbObjectModel
	{
		public SqlQueueModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Queue)
		{
		}

		public bool QueueStatus { get; set; }
		public bool Retention { get; set; }
		public int MaxQueueReaders { get; set; }
		public bool ActivationStatus { get; set; }
		public bool PoisonMessageHandling { get; set; }
		public string ExecuteAs { get; set; }
	}

	public partial class SqlRouteModel : DbObjectModel, ISqlAuthorizableModel
	{
		public SqlRouteModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Route)
		{
		}

		public string ServiceName { get; set; }
		public string BrokerInstance { get; set; }
		public string Address { get; set; }
		public string MirrorAddress { get; set; }
		public DateTime? Lifetime { get; set; }
	}

	public partial class SqlRemoteServiceBindingModel : DbObjectModel, ISqlAuthorizableModel
	{
		public SqlRemoteServiceBindingModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.RemoteServiceBinding)
		{
		}

		public bool IsAnonymous { get; set; }
		public string Service { get; set; }
	}

	public partial class SqlBrokerPriorityModel : DbObjectModel
	{
		public SqlBrokerPriorityModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.BrokerPriority)
		{
		}

		public string RemoteService { get; set; }
		public int PriorityLevel { get; set; }
	}

	public partial class SqlEventNotificationModel : DbObjectModel
	{
		public SqlEventNotificationModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.EventNotification)
		{
		}

		public List<string> Events { get; set; } = new List<string>();
		public string BrokerService { get; set; }
		public string BrokerInstance { get; set; }
		public bool WithFanIn { get; set; }
	}

	public partial class SqlSequenceModel : DbObjectModel
	{
		public SqlSequenceModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Sequence)
		{
		}

		public decimal MinValue { get; set; }
		public decimal MaxValue { get; set; }
		public decimal StartWith { get; set; }
		public decimal IncrementBy { get; set; }
		public bool IsCycle { get; set; }
		public bool IsCached { get; set; }
		public int? Cache { get; set; }
	}

	public partial class SqlSynonymModel : DbObjectModel
	{
		public SqlSynonymModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Synonym)
		{
		}

		public IDbObjectReference Target { get; set; }
	}

	public partial class SqlDefaultModel : SourceObjectModel
	{
		public SqlDefaultModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Default)
		{
		}

		protected SqlDefaultModel(ObjectModelName name, ILocation location, DbObjectType type)
			: base(name, location, type)
		{
		}

		public string Expression { get; set; }
	}

	public partial class SqlRuleModel : SourceObjectModel
	{
		public SqlRuleModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Rule)
		{
		}

		public string Expression { get; set; }
	}

	public partial class SqlStatisticsModel : DbObjectModel
	{
		public SqlStatisticsModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Statistic)
		{
		}

		public bool IsNorecompute { get; set; }
		public DateTime? LastUpdated { get; set; }
		public string FilterPredicate { get; set; }
		public bool IsIncremental { get; set; }
	}

	public partial class SqlClrTypeModel : DbObjectModel, IClrObjectModel
	{
		public SqlClrTypeModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.ClrDataType)
		{
		}

		public List<string> EntityName { get; set; }
		public IDbObjectReference Assembly { get; set; }
	}

	public partial class SqlAssemblyModel : DbObjectModel
	{
		public SqlAssemblyModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Assembly)
		{
		}

		public AssemblyFile Source { get; set; }
		public List<AssemblyFile> Files { get; set; } = new List<AssemblyFile>();
	}

	public partial class SqlPartitionFunctionModel : DbObjectModel
	{
		public SqlPartitionFunctionModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.PartitionFunction)
		{
		}

		public PartitionSide RangeSide { get; set; }
		public List<object> Values { get; set; } = new List<object>();
	}

	public partial class SqlPartitionSchemeModel : DbObjectModel
	{
		public SqlPartitionSchemeModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.PartitionScheme)
		{
		}
	}

	public partial class SqlTableTypeModel : TableModel
	{
		public SqlTableTypeModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.UserTableType)
		{
		}
	}

	public partial class SqlXmlSchemaCollectionModel : DbObjectModel
	{
		public SqlXmlSchemaCollectionModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.XmlSchemaCollection)
		{
		}

		public string XmlData { get; set; }
	}

	public partial class SqlDbFileGroupModel : DbObjectModel
	{
		public SqlDbFileGroupModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.FileGroup)
		{
		}

		public bool IsDefault { get; set; }
		public SqlDbFileGroupType FileGroupType { get; set; }
	}

	public partial class SqlDbFileModel : DbObjectModel
	{
		public SqlDbFileModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.DatabaseFile)
		{
		}

		public FileType FileType { get; set; }
		public string FileName { get; set; }
		public UnitByte Size { get; set; }
		public UnitByte? UsedSize { get; set; }
		public UnitByte? MaxSize { get; set; }
		public UnitByte Filegrowth { get; set; }
	}

	public partial class SqlSearchPropertyListModel : DbObjectModel, ISqlAuthorizableModel
	{
		public SqlSearchPropertyListModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.SearchPropertyList)
		{
		}

		public List<SqlSearchProperty> SearchProperties { get; set; } = new List<SqlSearchProperty>();
	}

	public partial class SqlExtendedPropertyModel : DbObjectModel
	{
		public SqlExtendedPropertyModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.ExtendedProperty)
		{
		}

		public object Value { get; set; }
	}

	public partial class SqlDataTypeModel : DbObjectModel, IDataTypeModel
	{
		public SqlDataTypeModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.UserDataType)
		{
		}

		public bool IsXmlDocument { get; set; }
		public int Length { get; set; }
		public int Precision { get; set; }
		public int Scale { get; set; }
		public bool Nullable { get; set; }
		public IDbObjectReference XmlSchemaCollection { get; set; }
		public IDbObjectReference BaseType { get; set; }
	}

	public partial class SqlAliasDataTypeModel : SqlDataTypeModel
	{
		public SqlAliasDataTypeModel(ObjectModelName name, ILocation location)
			: base(name, location)
		{
		}
	}

	public partial class SqlTableModel : TableModel, IDataStorageModel
	{
		public SqlTableModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Table)
		{
		}

		public DateTime CreateDate { get; set; }
		public DateTime ModifyDate { get; set; }
		public IDbObjectReference TextImageFileGroup { get; set; }
		public bool IsDefaultTextFileGroup { get; set; }
		public bool IsDefaultFileGroup { get; set; }
		public IDbObjectReference FileStreamGroup { get; set; }
		public bool IsDefaultFileStreamGroup { get; set; }
		public string DirectoryName { get; set; }
		public string FileCollation { get; set; }
		public bool IsEnabled { get; set; }
		public bool MemoryOptimization { get; set; }
		public bool Durability { get; set; }
		public IDbObjectReference Storage { get; set; }
		public IDbObjectReference PartitionColumn { get; set; }
	}

	public partial class SqlColumnModel : DbObjectModel, IColumnModel
	{
		public SqlColumnModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Column)
		{
		}

		public bool Nullable { get; set; }
		public bool IsRowguidcol { get; set; }
		public bool IsIdentity { get; set; }
		public bool IsPrimary { get; set; }
		public long? IdentitySeed { get; set; }
		public long? IdentityIncrement { get; set; }
		public IDbObjectReference Rule { get; set; }
		public string Collation { get; set; }
		public IDbObjectReference Default { get; set; }
		public IDbObjectReference DefaultConstraint { get; set; }
		public bool IsComputed { get; set; }
		public string ComputeExpression { get; set; }
		public bool NotForReplication { get; set; }
		public bool IsFilestream { get; set; }
		public bool IsPersisted { get; set; }
		public bool IsSparse { get; set; }
		public bool IsColumnSet { get; set; }
	}

	public partial class SqlViewModel : SourceObjectModel
	{
		public SqlViewModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.View)
		{
		}

		public DateTime CreateDate { get; set; }
		public DateTime ModifyDate { get; set; }
		public bool AnsiQuotes { get; set; }
		public bool AnsiNulls { get; set; }
		public bool IsEncrypted { get; set; }
		public bool CheckOption { get; set; }
		public bool ViewMetadata { get; set; }
		public bool IsSchemaBound { get; set; }
	}

	public partial class SqlProcedureModel : SourceObjectModel
	{
		public SqlProcedureModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Procedure)
		{
		}

		public bool AnsiQuotes { get; set; }
		public bool AnsiNulls { get; set; }
		public bool IsEncrypted { get; set; }
		public bool Recompile { get; set; }
		public List<string> EntityName { get; set; }
		public string ExecuteAs { get; set; }
		public bool IsNativeCompilation { get; set; }
		public bool IsSchemaBound { get; set; }
		public bool ForReplication { get; set; }
	}

	public partial class SqlFunctionModel : SourceObjectModel
	{
		public SqlFunctionModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Function)
		{
		}

		public bool AnsiQuotes { get; set; }
		public bool AnsiNulls { get; set; }
		public bool IsEncrypted { get; set; }
		public string ExecuteAs { get; set; }
		public bool ReturnsNullOnNullInput { get; set; }
		public bool IsSchemaBound { get; set; }
		public List<string> EntityName { get; set; }
	}

	public partial class SqlParameterModel : DbObjectModel
	{
		public SqlParameterModel(ILocation location)
			: base(new ObjectModelName(null), location, DbObjectType.Parameter)
		{
		}

		public ParameterDirection Direction { get; set; }
		public string Default { get; set; }
		public bool IsReadOnly { get; set; }
	}

	public partial class SqlTriggerModel : TriggerModel
	{
		public SqlTriggerModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Trigger)
		{
		}

		public DateTime CreateDate { get; set; }
		public DateTime ModifyDate { get; set; }
		public bool AnsiQuotes { get; set; }
		public bool AnsiNulls { get; set; }
		public bool IsEncrypted { get; set; }
		public bool Enabled { get; set; }
		public bool IsNotForReplication { get; set; }
		public string ExecutionTime { get; set; }
		public string ExecuteAs { get; set; }
		public List<string> EntityName { get; set; }
		public TriggerEvent ExecutionEvents { get; set; }
		public Dictionary<SqlTriggerEvent, TriggerOrder> TriggerOrders { get; set; }
		public IDbObjectReference Target { get; set; }
	}

	public partial class SqlIndexModel : IndexModel
	{
		public SqlIndexModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Index)
		{
		}

		public bool IsClustered { get; set; }
		public bool PadIndex { get; set; }
		public int Fillfactor { get; set; }
		public bool IgnoreDupKey { get; set; }
		public bool StatisticsNoRecompute { get; set; }
		public bool IsUnique { get; set; }
		public bool IsDisabled { get; set; }
		public bool AllowPageLocks { get; set; } = true;
		public bool AllowRowLocks { get; set; } = true;
	}

	public partial class SqlRelationalIndexModel : SqlIndexModel, IDataStorageModel
	{
		public SqlRelationalIndexModel(ObjectModelName name, ILocation location)
			: base(name, location)
		{
		}

		public IDbObjectReference PartitionColumn { get; set; }
		public bool IsSystemNamed { get; set; }
		public string FilterPredicate { get; set; }
		public IDbObjectReference FileStreamOption { get; set; }
		public IDbObjectReference Storage { get; set; }
		public bool IsDefaultFileGroup { get; set; }
	}

	public partial class SqlXmlIndexModel : SqlIndexModel
	{
		public SqlXmlIndexModel(ObjectModelName name, ILocation location)
			: base(name, location)
		{
		}

		public string XmlIndexType { get; set; }
	}

	public partial class SqlColumnstoreIndexModel : SqlIndexModel
	{
		public SqlColumnstoreIndexModel(ObjectModelName name, ILocation location)
			: base(name, location)
		{
		}

		public IDbObjectReference Storage { get; set; }
		public bool IsDefaultFileGroup { get; set; }
	}

	public partial class SqlSpatialIndexModel : SqlIndexModel
	{
		public SqlSpatialIndexModel(ObjectModelName name, ILocation location)
			: base(name, location)
		{
		}

		public IDbObjectReference Storage { get; set; }
		public bool IsDefaultFileGroup { get; set; }
		public string TesselationScheme { get; set; }
		public double XMax { get; set; }
		public double XMin { get; set; }
		public double YMax { get; set; }
		public double YMin { get; set; }
		public Dictionary<string, string> TesselationGrid { get; set; }
		public int CellsPerObject { get; set; }
	}

	public partial class SqlFullTextIndexModel : IndexModel
	{
		public SqlFullTextIndexModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Index)
		{
		}
	}

	public partial class SqlUniqueKeyModel : UniqueKeyModel
	{
		public SqlUniqueKeyModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.UniqueKey)
		{
		}

		public bool IsSystemNamed { get; set; }
	}

	public partial class SqlCheckConstraintModel : DbObjectModel
	{
		public SqlCheckConstraintModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.CheckConstraint)
		{
		}

		public bool IsSystemNamed { get; set; }
		public bool IsNotForReplication { get; set; }
		public bool Enabled { get; set; }
		public bool IsNotTrusted { get; set; }
		public string LogicalExpression { get; set; }
	}

	public partial class SqlDefaultConstraintModel : SqlDefaultModel
	{
		public SqlDefaultConstraintModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.DefaultConstraint)
		{
		}

		public bool IsSystemNamed { get; set; }
	}

	public partial class SqlForeignKeyModel : ForeignKeyModel
	{
		public SqlForeignKeyModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.ForeignKey)
		{
		}
	}

	public partial class SqlFullTextCatalogModel : DbObjectModel
	{
		public SqlFullTextCatalogModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.FulltextCatalog)
		{
		}

		public bool IsDefault { get; set; }
		public bool AccentSensitivity { get; set; }
		public string FileGroup { get; set; }
		public string InPath { get; set; }
	}

	public partial class SqlFullTextStoplistModel : DbObjectModel
	{
		public SqlFullTextStoplistModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.FulltextStoplist)
		{
		}

		public List<string> Stopwords { get; set; } = new List<string>();
	}

	public partial class SqlPermissionModel : DbObjectModel
	{
		public SqlPermissionModel(ObjectModelName name, ILocation location)
			: base(name, location, DbObjectType.Permission)
		{
		}

		public string State { get; set; }
		public string Permission { get; set; }
		public IDbObjectReference Grantee { get; set; }
		public IDbObjectReference Target { get; set; }
	}
}
