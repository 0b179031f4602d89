/*
 * Turns a loaded SQL Server database object into a tree of document models, and can also build an
 * empty template with the same layout. The full Build reads the database and its parent server to
 * fill a general property list, an options list and a list of data files. It then calls
 * BuildCollections, which asks the provider's per-type builders for child models and groups them
 * into nested collections: Programmability, Service Broker, Storage and Security. Last, each child
 * model's builder resolves its cross references. The template Build runs the same BuildCollections
 * with a delegate that yields one empty model per object type and with no provider, so no
 * dependencies are resolved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;
using Formatting;
using ModelBuilders;

namespace DatabaseDocumenter
{
    /// <summary>
    /// Serves two roles: a full builder, which needs a provider to reach the child builders, and an
    /// empty-template builder (IEmptyModelBuilder), which only needs the static director created in
    /// CreateEmptyModels.
    /// </summary>
    internal class SqlDatabaseModelBuilder : IModelBuilder, IEmptyModelBuilder
    {
        #region Variables
        /// <summary>
        /// Used by CreateModels to build each child object and by the private BuildDependencies.
        /// When it is null, BuildCollections skips dependency resolution, which is how the template
        /// path runs.
        /// </summary>
        private IModelBuilderProvider _modelBuilderProvider;
        private ITextCache _textCache;
        /// <summary>
        /// Static and created on first use in CreateEmptyModels, so every instance shares one
        /// director for empty template models.
        /// </summary>
        private static ModelDirector _modelDirector;
        /// <summary>
        /// Public status strings. Build chooses one of them for the DatabaseStatus property and,
        /// for any status except OnlineStatus, also appends it to the display name.
        /// </summary>
        public static readonly string OfflineStatus = "OFFLINE";
        public static readonly string OnlineStatus = "ONLINE";
        public static readonly string DatabaseRestoringStatus = "RESTORING";
        public static readonly string RecoveringStatus = "RECOVERING";
        public static readonly string RecoveryPendingStatus = "RECOVERY PENDING";
        public static readonly string SuspectStatus = "SUSPECT";
        public static readonly string EmergencyStatus = "EMERGENCY";
        #endregion


        #region Constructors

        /// <summary>
        /// Both arguments are only stored. The template path passes null for both, so nothing here
        /// may dereference them.
        /// </summary>
        public SqlDatabaseModelBuilder(IModelBuilderProvider modelBuilderProvider, ITextCache textCache)
        {
            this._modelBuilderProvider = modelBuilderProvider;
            this._textCache = textCache;
        }

        #endregion

        #region IModelBuilder members

        /// <summary>
        /// Builds the empty template: a Database model with an empty Description, then the full
        /// collection layout. A fresh builder with a null provider is used, so BuildCollections
        /// takes the CreateEmptyModels path and leaves out dependency resolution.
        /// </summary>
        public IDocModel Build(IDocModel ownerModel)
        {
            DocModel model = new DocModel("Database");
            model.Owner = ownerModel;
            model.AddMember(new IncludableProperty("Description", null, PresentationType.Description, SqlDocumenterSR.PropertyNameDescription));
            var builder = new SqlDatabaseModelBuilder(null, null);
            // databaseModel is null here. That is fine because CreateEmptyModels ignores
            // ownerObject and BuildCollections only reads schema members when a database is given.
            builder.BuildCollections(model, null, CreateEmptyModels, null);
            return model;
        }

        /// <summary>
        /// Precondition: databaseObject must be a SqlDatabaseModel whose Parent.Object is a
        /// SqlServerModel, or the casts throw InvalidCastException. Members are added in a set
        /// order: Description, DatabaseProperties, ServerOptions, DatabaseFiles (only if files
        /// exist), the collections from BuildCollections, and then ObjectTypes, which is inserted
        /// back at position 1.
        /// </summary>
        public IDocModel Build(IDbObjectModel databaseObject, IDocModel ownerModel, BuilderContext builderContext)
        {
            var databaseModel = (SqlDatabaseModel) databaseObject;
            DocModel model = new DocModel("Database");
            model.Name = databaseModel.Name;
            model.ImageId = 1206;
            model.Owner = ownerModel;
            // The boolean argument is true only when a builder context was passed, unlike the
            // template path, which uses the overload without it.
            model.AddMember(new IncludableProperty("Description", ModelHelpers.GetDescription(databaseObject), PresentationType.Description, builderContext != null, SqlDocumenterSR.PropertyNameDescription));
            
            // Server-wide values (product version, default fill factor, ServerVersion) come from
            // the parent server, not from the database.
            var serverModel = (SqlServerModel)databaseModel.Parent.Object;

            // The number passed in is only an initial capacity. The list grows well past it as
            // properties are added below.
            var databaseProperties = new IncludableList<IProperty>(11);
            model.AddMember(new IncludableProperty("DatabaseProperties", databaseProperties, PresentationType.NameValueCollection, true, DocumenterSR.Properties));
            // Joins the three server product fields with single spaces, for example name, level
            // and version as "A B C".
            databaseProperties.Add(new IncludableProperty("ProductVersion", String.Format("{0} {1} {2}", serverModel.ProductName, serverModel.ProductLevel, serverModel.ProductVersion), PresentationType.Text, SqlDocumenterSR.PropertyNameSqlServerVersion));
            databaseProperties.Add(new IncludableProperty("Edition", databaseModel.Edition.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameEdition));
            // The compatibility level is mapped to a display string by exact match. Any level not
            // listed below leaves version null, so the Version property is added with a null
            // value.
            string  version = null;
            if (databaseModel.CompatibilityLevel == 70) 
            {
                 version =  "SQL Server 2000";
            }
            else if (databaseModel.CompatibilityLevel == 80)
            {
                version = "SQL Server 2000";
            }
            else if (databaseModel.CompatibilityLevel == 90)
            { 
                version = "SQL Server 2005 ";
            }
            else if (databaseModel.CompatibilityLevel == 100)
            {
                version = "SQL Server 2008 and SQL Server 2008 R2";
            }
            else if (databaseModel.CompatibilityLevel == 110)
            { 
                version = "SQL Server 2012";
            } 
            else if (databaseModel.CompatibilityLevel == 120)
            { 
                version = "SQL Server 2014";
            }
            else if (databaseModel.CompatibilityLevel == 130)
            { 
                version = "SQL Server 2016 Community Technology Preview 3.2 (CTP 3.2) through SQL Server 2016";
            }
            // The key is "Version" but the resource label is the compatibility-level one. Both
            // come from the version string chosen above.
            databaseProperties.Add(new IncludableProperty("Version", version, PresentationType.Text, SqlDocumenterSR.PropertyNameCompatibilityLevel));
            databaseProperties.Add(new IncludableProperty("LastBackupTime", databaseModel.LastBackupTime.GetValueOrNotAvailable(), PresentationType.Text, SqlDocumenterSR.PropertyNameLastBackupTime));
            databaseProperties.Add(new IncludableProperty("LastTransactionLogBackupTime", databaseModel.LastTransactionLogBackupTime.GetValueOrNotAvailable(), PresentationType.Text, SqlDocumenterSR.PropertyNameLastLogBackupTime));
            databaseProperties.Add(new IncludableProperty("DefaultFillFactor", serverModel.DefaultFillFactor, PresentationType.Text, SqlDocumenterSR.PropertyNameDefaultIndexFillFactor));
            databaseProperties.Add(new IncludableProperty("CreateDate", databaseModel.CreateDate, PresentationType.Text, SqlDocumenterSR.PropertyNameCreationDate));
            // UsersCount counts every user member, system users included. The Users collection
            // built later leaves out system users, so the two numbers can differ.
            if (databaseModel.Members.HasMemberOfType(DbObjectType.User))
                databaseProperties.Add(new IncludableProperty("UsersCount", databaseModel.Members.GetMembersOfType(DbObjectType.User).Count, PresentationType.Text, SqlDocumenterSR.PropertyNameUsers));
            databaseProperties.Add(new IncludableProperty("Encrypted", databaseModel.IsEncrypted, PresentationType.Text, SqlDocumenterSR.PropertyNameDatabaseEncryptionEnabled));
            // The ServerVersion threshold decides only how a missing algorithm is shown: below it
            // GetValueOrNotSupported is used, at or above it GetValueOrNotAvailable.
            databaseProperties.Add(new IncludableProperty("EncryptionAlgorithm", serverModel.ServerVersion < 10000000 ? databaseModel.EncryptionAlgorithm.GetValueOrNotSupported() : databaseModel.EncryptionAlgorithm.GetValueOrNotAvailable(), PresentationType.Text, SqlDocumenterSR.PropertyNameEncryptionAlgorithm));
            // The checks run in a fixed order and the first true flag wins. A database that is
            // both restoring and suspect reports RESTORING. Only when no flag is set does it
            // report ONLINE.
            string databaseStatusString = null;
            if (databaseModel.IsOffline)
            {
                databaseStatusString = SqlDatabaseModelBuilder.OfflineStatus;
            }
            else if (databaseModel.IsRestoring)
            {
                databaseStatusString = SqlDatabaseModelBuilder.DatabaseRestoringStatus;
            }
            else if (databaseModel.IsRecovering)
            {
                databaseStatusString = SqlDatabaseModelBuilder.RecoveringStatus;
            }
            else if (databaseModel.IsRecoveryPending)
            {
                databaseStatusString = SqlDatabaseModelBuilder.RecoveryPendingStatus;
            }
            else if (databaseModel.IsSuspect)
            {
                databaseStatusString = SqlDatabaseModelBuilder.SuspectStatus;
            }
            else if (databaseModel.IsEmergency)
            {
                databaseStatusString = SqlDatabaseModelBuilder.EmergencyStatus;
            }
            else
            {
                databaseStatusString = SqlDatabaseModelBuilder.OnlineStatus;
            }
            databaseProperties.Add(new IncludableProperty("DatabaseStatus", databaseStatusString, PresentationType.Text, SqlDocumenterSR.PropertyNameDatabaseStatus));
            // For any status except ONLINE, the status is appended to the display name, for
            // example "Sales (OFFLINE)". The ternary prefers RECOVERY PENDING: if IsOffline and
            // IsRecoveryPending are both true, the property reads OFFLINE but the display name
            // reads "Sales (RECOVERY PENDING)".
            if (databaseStatusString != SqlDatabaseModelBuilder.OnlineStatus)
                model.DisplayName = String.Format("{0} ({1})", model.Name, (databaseModel.IsRecoveryPending ? SqlDatabaseModelBuilder.RecoveryPendingStatus : databaseStatusString));
            databaseProperties.Add(new IncludableProperty("MaxSize", ModelHelpers.FormatUnitByte(databaseModel.MaxSize), PresentationType.Text, SqlDocumenterSR.PropertyNameMaxSize));
            // Size totals are shown only when the database has file members. Otherwise
            // DatabaseSize and UnallocatedDataSpace are left out.
            if (databaseModel.Members.HasMemberOfType(DbObjectType.DatabaseFile))
            {
                var databaseFileModels = databaseModel.Members.GetMembersOfType(DbObjectType.DatabaseFile);
                long databaseSize = 0;
                long unallocatedDataSpace = 0;
                // Every file's Size must have a value, because .Value is read without a check. All
                // files count toward databaseSize, but only ROWS files with a known UsedSize add
                // to unallocated space.
                foreach (SqlDbFileModel fileModel in databaseFileModels)
                {
                    databaseSize += fileModel.Size.Value;
                    if (fileModel.FileType == FileType.ROWS)
                    {
                        if (fileModel.UsedSize != null)
                            unallocatedDataSpace += fileModel.Size.Value - fileModel.UsedSize.Value.Value;
                    }
                }
                // Both totals are divided by 1024 and rounded to two decimals. Example: a ROWS
                // file of size 2048 with 512 used plus a log file of size 1024 gives databaseSize
                // 3072, shown as 3, and unallocated 1536, shown as 1.5.
                databaseProperties.Add(new IncludableProperty("DatabaseSize", Math.Round(databaseSize / 1024.0, 2), PresentationType.Text, SqlDocumenterSR.PropertyNameDatabaseSize));
                databaseProperties.Add(new IncludableProperty("UnallocatedDataSpace", Math.Round(unallocatedDataSpace / 1024.0, 2), PresentationType.Text, SqlDocumenterSR.PropertyNameUnallocatedDataSpace));
            }
            databaseProperties.Add(new IncludableProperty("DefaultLanguage", databaseModel.DefaultLanguage.GetValueOrNotAvailable(), PresentationType.Text, SqlDocumenterSR.PropertyNameDefaultLanguage));
            databaseProperties.Add(new IncludableProperty("DefaultFulltextLanguage", databaseModel.DefaultFulltextLanguage.GetValueOrNotAvailable(), PresentationType.Text, SqlDocumenterSR.PropertyNameDefaultFulltextLanguage));

            // The variable is reused for a second list. The first list is already attached to the
            // model as DatabaseProperties, so reassigning the variable leaves it as it is.
            databaseProperties = new IncludableList<IProperty>(11);
            model.AddMember(new IncludableProperty("ServerOptions", databaseProperties, PresentationType.NameValueCollection, true, SqlDocumenterSR.PropertyNameOptions));
            databaseProperties.Add(new IncludableProperty("Collation", databaseModel.CollationName, PresentationType.Text, SqlDocumenterSR.PropertyNameDatabaseCollationName));
            // The enum is turned into the text form through RestrictAccessValueToString. Values it
            // does not map are shown as the not-available value.
            databaseProperties.Add(new IncludableProperty("RestrictAccess", RestrictAccessValueToString(databaseModel.UserAccess), PresentationType.Text, SqlDocumenterSR.PropertyNameRestrictAccess));
            databaseProperties.Add(new IncludableProperty("CleanlyShutdown", databaseModel.IsShutdownCleanly.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameCleanlyShutdown));
            databaseProperties.Add(new IncludableProperty("SupplementalLoggingEnabled", databaseModel.IsSupplementalLoggingEnabled.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameSupplementalLoggingEnabled));
            databaseProperties.Add(new IncludableProperty("IsReadOnly", databaseModel.IsReadOnly, PresentationType.Text, SqlDocumenterSR.PropertyNameIsReadOnly));
            databaseProperties.Add(new IncludableProperty("AutoClose", databaseModel.IsAutoClose, PresentationType.Text, SqlDocumenterSR.PropertyNameAutoClose));
            databaseProperties.Add(new IncludableProperty("AutoShrink", databaseModel.IsAutoShrink, PresentationType.Text, SqlDocumenterSR.PropertyNameAutoShrink));
            databaseProperties.Add(new IncludableProperty("IsStandby", databaseModel.IsInStandby, PresentationType.Text, SqlDocumenterSR.PropertyNameIsStandby));
            databaseProperties.Add(new IncludableProperty("IsSnapshot", databaseModel.IsSnapshot, PresentationType.Text, SqlDocumenterSR.PropertyNameIsSnapshot));
            databaseProperties.Add(new IncludableProperty("SnapshotIsolationState", databaseModel.IsSnapshotIsolation, PresentationType.Text, SqlDocumenterSR.PropertyNameSnapshotIsolationState));
            databaseProperties.Add(new IncludableProperty("ReadCommitedSnapshotOn", databaseModel.IsReadCommitedSnapshot, PresentationType.Text, SqlDocumenterSR.PropertyNameReadCommitedSnapshotOn));
            databaseProperties.Add(new IncludableProperty("RecoveryModel", databaseModel.Recovery, PresentationType.Text, SqlDocumenterSR.PropertyNameRecoveryModel));
            databaseProperties.Add(new IncludableProperty("PageVerifyOption", databaseModel.PageVerify, PresentationType.Text, SqlDocumenterSR.PropertyNamePageVerifyOption));
            databaseProperties.Add(new IncludableProperty("AutoCreateStatistics", databaseModel.IsAutoCreateStats, PresentationType.Text, SqlDocumenterSR.PropertyNameAutoCreateStatistics));
            databaseProperties.Add(new IncludableProperty("AutoUpdateStatistics", databaseModel.IsAutoUpdateStats, PresentationType.Text, SqlDocumenterSR.PropertyNameAutoUpdateStatistics));
            databaseProperties.Add(new IncludableProperty("AutoUpdateStatisticsAsync", databaseModel.IsAutoUpdateStatsAsync, PresentationType.Text, SqlDocumenterSR.PropertyNameAutoUpdateStatisticsAsync));
            databaseProperties.Add(new IncludableProperty("AnsiNullDefault", databaseModel.IsAnsiNullDefault, PresentationType.Text, SqlDocumenterSR.PropertyNameAnsiNullDefault));
            databaseProperties.Add(new IncludableProperty("AnsiNullEnabled", databaseModel.IsAnsiNulls, PresentationType.Text, SqlDocumenterSR.PropertyNameAnsiNullEnabled));
            databaseProperties.Add(new IncludableProperty("AnsiPaddingEnabled", databaseModel.IsAnsiPadding, PresentationType.Text, SqlDocumenterSR.PropertyNameAnsiPaddingEnabled));
            databaseProperties.Add(new IncludableProperty("AnsiWarningsEnabled", databaseModel.IsAnsiWarnings, PresentationType.Text, SqlDocumenterSR.PropertyNameAnsiWarningsEnabled));
            databaseProperties.Add(new IncludableProperty("ArithmeticAbortEnabled", databaseModel.IsArithabort, PresentationType.Text, SqlDocumenterSR.PropertyNameArithmeticAbortEnabled));
            databaseProperties.Add(new IncludableProperty("ConcatenatingNullYeildsNull", databaseModel.IsConcatNullYieldsNull, PresentationType.Text, SqlDocumenterSR.PropertyNameConcatenatingNullYeildsNull));
            databaseProperties.Add(new IncludableProperty("NumericRoundabortEnabled", databaseModel.IsNumericRoundabort, PresentationType.Text, SqlDocumenterSR.PropertyNameNumericRoundabortEnabled));
            databaseProperties.Add(new IncludableProperty("QuotedIdentifierOn", databaseModel.IsQuotedIdentifier, PresentationType.Text, SqlDocumenterSR.PropertyNameQuotedIdentifierOn));
            databaseProperties.Add(new IncludableProperty("RecursiveTriggersEnabled", databaseModel.IsRecursiveTriggers, PresentationType.Text, SqlDocumenterSR.PropertyNameRecursiveTriggersEnabled));
            databaseProperties.Add(new IncludableProperty("CloseCursorsOnCommit", databaseModel.IsCursorCloseOnCommit, PresentationType.Text, SqlDocumenterSR.PropertyNameCloseCursorsOnCommit));
            databaseProperties.Add(new IncludableProperty("LocalCursorsByDefault", databaseModel.IsCursorDefaultLocal, PresentationType.Text, SqlDocumenterSR.PropertyNameLocalCursorsByDefault));
            databaseProperties.Add(new IncludableProperty("FullTextEnabled", databaseModel.IsFulltextEnabled, PresentationType.Text, SqlDocumenterSR.PropertyNameFullTextEnabled));
            databaseProperties.Add(new IncludableProperty("Trustworthy", databaseModel.IsTrustworthy, PresentationType.Text, SqlDocumenterSR.PropertyNameTrustworthy));
            databaseProperties.Add(new IncludableProperty("DatabaseChaining", databaseModel.IsDbChaining, PresentationType.Text, SqlDocumenterSR.PropertyNameDatabaseChaining));
            databaseProperties.Add(new IncludableProperty("ForcedParameterization", databaseModel.IsParameterizationForced, PresentationType.Text, SqlDocumenterSR.PropertyNameForcedParameterization));
            databaseProperties.Add(new IncludableProperty("MasterKeyEncryptedByServer", databaseModel.HasEncryptedMasterKey.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameMasterKeyEncryptedByServer));
            databaseProperties.Add(new IncludableProperty("Published", databaseModel.IsPublished.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNamePublished));
            databaseProperties.Add(new IncludableProperty("MergePublished", databaseModel.IsMergePublished.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameMergePublished));
            databaseProperties.Add(new IncludableProperty("IsDistributionDatabase", databaseModel.IsDistributor.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameIsDistributionDatabase));
            databaseProperties.Add(new IncludableProperty("SyncWithBackup", databaseModel.IsSyncWithBackup.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameSyncWithBackup));
            databaseProperties.Add(new IncludableProperty("ServiceBrokerGuid", databaseModel.ServiceBrokerInstance, PresentationType.Text, SqlDocumenterSR.PropertyNameServiceBrokerGuid));
            databaseProperties.Add(new IncludableProperty("ServiceBrokerEnabled", databaseModel.IsBrokerEnabled, PresentationType.Text, SqlDocumenterSR.PropertyNameServiceBrokerEnabled));
            databaseProperties.Add(new IncludableProperty("LogReuseWait", databaseModel.LogReuseWait, PresentationType.Text, SqlDocumenterSR.PropertyNameLogReuseWait));
            databaseProperties.Add(new IncludableProperty("DataCorrelation", databaseModel.IsDateCorrelation, PresentationType.Text, SqlDocumenterSR.PropertyNameDataCorrelation));
            databaseProperties.Add(new IncludableProperty("CdcEnabled", databaseModel.ChangeDataCaptureEnabled.GetValueOrNotSupported(), PresentationType.Text, SqlDocumenterSR.PropertyNameCdcEnabled));
            databaseProperties.Add(new IncludableProperty("HonorBrokerPriority", databaseModel.IsHonorBrokerPriority, PresentationType.Text, SqlDocumenterSR.PropertyNameHonorBrokerPriority));
            // Owner must not be null, since its Name is read directly.
            databaseProperties.Add(new IncludableProperty("DatabaseOwner", databaseModel.Owner.Name, PresentationType.Text, SqlDocumenterSR.PropertyNameDatabaseOwner));
            databaseProperties.Add(new IncludableProperty("DelayedDurability", databaseModel.DelayedDurability, PresentationType.Text, SqlDocumenterSR.PropertyNameDelayedDurability));
            databaseProperties.Add(new IncludableProperty("Containment", databaseModel.Containment, PresentationType.Text, SqlDocumenterSR.PropertyNameContainment));

            // Each database file becomes its own DatabaseFile model with six properties, and the
            // models are listed under DatabaseFiles. When there are no file members, no
            // DatabaseFiles member is added at all.
            if (databaseModel.Members.HasMemberOfType(DbObjectType.DatabaseFile))
            {
                IncludableList<DocModel> docModels = new IncludableList<DocModel>(4);
                foreach (SqlDbFileModel dbFile in databaseModel.Members.GetMembersOfType(DbObjectType.DatabaseFile))
                {
                    var m = new DocModel("DatabaseFile");
                    m.AddProperty(new IncludableProperty("DatabaseFileName", dbFile.Name, PresentationType.Text, SqlDocumenterSR.PropertyNameName));
                    m.AddProperty(new IncludableProperty("Type", dbFile.FileType, PresentationType.Text, SqlDocumenterSR.PropertyNameType));
                    // Size and growth go through FormatUnitByte, while MaxSize uses the
                    // not-available fallback instead.
                    m.AddProperty(new IncludableProperty("Size", ModelHelpers.FormatUnitByte(dbFile.Size), PresentationType.Text, SqlDocumenterSR.PropertyNameSize));
                    m.AddProperty(new IncludableProperty("MaxSize", dbFile.MaxSize.GetValueOrNotAvailable(), PresentationType.Text, SqlDocumenterSR.PropertyNameMaxSize));
                    m.AddProperty(new IncludableProperty("Persisted", ModelHelpers.FormatUnitByte(dbFile.Filegrowth), PresentationType.Text, SqlDocumenterSR.PropertyNameAutogrowth));
                    m.AddProperty(new IncludableProperty("FileName", dbFile.FileName, PresentationType.Text, SqlDocumenterSR.PropertyNameFileName));
                    docModels.Add(m);
                }
                model.AddMember(new IncludableProperty("DatabaseFiles", docModels, PresentationType.List, true, SqlDocumenterSR.PropertyNameDatabaseFiles));
            }

            // Runs the real collection build with CreateModels, which needs _modelBuilderProvider
            // to be set. It also resolves dependencies once all child models exist.
            BuildCollections(model, databaseModel, CreateModels, builderContext);

            // Gathers the collections now under the model. ObjectTypes is added only if there is
            // at least one, and it goes in at position 1, right after Description, which was added
            // first.
            var collections = new List<IDocModelCollection>();
            DocModelUtils.ExtractCollections(collections, model);
            if (collections.Count > 0)
            {
                model.InsertMember(1, new Property("ObjectTypes", collections, PresentationType.Collection, true, DocumenterSR.ObjectTypes));
            }
            
            return model;
        }

        /// <summary>
        /// The signature shared by CreateModels and CreateEmptyModels. It lets BuildCollections
        /// produce either real child models or one template model per type with the same code.
        /// excludeSystemObject defaults to false.
        /// </summary>
        private delegate IEnumerable<DocModel> DocModelsBuilderDelegate(DbObjectType docMemberType, IDbObjectModel ownerObject, IDocModel ownerModel, BuilderContext builderContext, bool excludeSystemObject = false);

        /// <summary>
        /// Does nothing. The database model itself records no dependencies; the dependencies of its
        /// children are resolved by the private overload below.
        /// </summary>
        public void BuildDependencies(IDocModel doc, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
        }
        #endregion IModelBuilder members

        #region Private Functions

        /// <summary>
        /// Ignores ownerObject, builderContext and excludeSystemObject. It returns exactly one
        /// empty model for the requested type. The builder that the director returns for that type
        /// must implement IEmptyModelBuilder, or the as-cast yields null and the call throws.
        /// </summary>
        private static IEnumerable<DocModel> CreateEmptyModels(DbObjectType docMemberType, IDbObjectModel ownerObject, IDocModel ownerModel, BuilderContext builderContext, bool excludeSystemObject = false)
        {
            if (_modelDirector == null)
                _modelDirector = new ModelDirector(null);
            DocModel model = (DocModel)(_modelDirector.GetBuilder(docMemberType) as IEmptyModelBuilder).Build(ownerModel);
            return new DocModel[] { model };
        }

        /// <summary>
        /// Creates a named collection owned by parent and fills it with docModels under the Objects
        /// label. The table presentation defaults to Group. Grouping collections are created here
        /// with empty lists and filled through their own members.
        /// </summary>
        private static DocModelCollection CreateCollection(IEnumerable<IDocModel> docModels, DocModel parent, string name, string displayName, int imageId, PresentationType tablePresentationType = PresentationType.Group)
        {
            DocModelCollection newCollection = new DocModelCollection()
            {
                Name = name,
                Owner = parent,
                DisplayName = displayName,
                ImageId = imageId
            };
            newCollection.AddObjects(docModels, DocumenterSR.Objects, tablePresentationType, false);
            return newCollection;
        }

        /// <summary>
        /// Order matters. The database-level types are built first. The Schema list must exist
        /// before the loop, because schema-scoped types are built once per schema and appended
        /// across schemas. Service, full-text and partition types are then built against the
        /// database. The grouping tree is assembled only after all lists are complete, and
        /// dependency resolution runs last, so every builder sees every list.
        /// </summary>
        private void BuildCollections(DocModel parentModel, SqlDatabaseModel databaseModel, DocModelsBuilderDelegate createModelsDelegate, BuilderContext builderContext)
        {
            var docCollections = new Dictionary<DbObjectType, IEnumerable<IDocModel>>();

            docCollections[DbObjectType.Schema] = new List<DocModel>(new List<DocModel>(createModelsDelegate(DbObjectType.Schema, databaseModel, parentModel, builderContext)));
            // Users, symmetric keys and routes are built with excludeSystemObject set to true, so
            // CreateModels skips members flagged IsSystem. All other types keep system objects.
            docCollections[DbObjectType.User] = new List<DocModel>(createModelsDelegate(DbObjectType.User, databaseModel, parentModel, builderContext, true));
            docCollections[DbObjectType.ApplicationRole] = new List<DocModel>(createModelsDelegate(DbObjectType.ApplicationRole, databaseModel, parentModel, builderContext));
            docCollections[DbObjectType.DatabaseRole] = new List<DocModel>(createModelsDelegate(DbObjectType.DatabaseRole, databaseModel, parentModel, builderContext));
            docCollections[DbObjectType.AsymmetricKey] = new List<DocModel>(createModelsDelegate(DbObjectType.AsymmetricKey, databaseModel, parentModel, builderContext));
            docCollections[DbObjectType.SymmetricKey] = new List<DocModel>(createModelsDelegate(DbObjectType.SymmetricKey, databaseModel, parentModel, builderContext, true));
            docCollections[DbObjectType.Certificate] = new List<DocModel>(createModelsDelegate(DbObjectType.Certificate, databaseModel, parentModel, builderContext));
            docCollections[DbObjectType.Trigger] = new List<DocModel>(createModelsDelegate(DbObjectType.Trigger, databaseModel, parentModel, builderContext));
            docCollections[DbObjectType.Assembly] = new List<DocModel>(createModelsDelegate(DbObjectType.Assembly, databaseModel, parentModel, builderContext));
            docCollections[DbObjectType.MessageType] = new List<DocModel>(createModelsDelegate(DbObjectType.MessageType, databaseModel, parentModel, builderContext));
            docCollections[DbObjectType.Contract] = new List<DocModel>(createModelsDelegate(DbObjectType.Contract, databaseModel, parentModel, builderContext));
            docCollections[DbObjectType.Route] = new List<DocModel>(createModelsDelegate(DbObjectType.Route, databaseModel, parentModel, builderContext, true));
            docCollections[DbObjectType.RemoteServiceBinding] = new List<DocModel>(createModelsDelegate(DbObjectType.RemoteServiceBinding, databaseModel, parentModel, builderContext));
            docCollections[DbObjectType.BrokerPriority] = new List<DocModel>(createModelsDelegate(DbObjectType.BrokerPriority, databaseModel, parentModel, builderContext));
            docCollections[DbObjectType.EventNotification] = new List<DocModel>(createModelsDelegate(DbObjectType.EventNotification, databaseModel, parentModel, builderContext));

            // schemaList stays null on the template path. Each schema model is then paired with a
            // null owner, which CreateEmptyModels ignores.
            IList<IDbObjectModel> schemaList = null;
            if (databaseModel != null)
                schemaList = databaseModel.Members.GetMembersOfType(DbObjectType.Schema);

            // Index i pairs the i-th schema object with the i-th schema document model. This holds
            // because schemas are built without filtering, so CreateModels yields one model per
            // schema in member order. On the template path the list holds one empty schema, so the
            // loop runs once and adds one empty model per type.
            for (int i = 0; i < docCollections[DbObjectType.Schema].Count(); i++)
            {
                IDbObjectModel schema = null;
                if (schemaList != null)
                    schema = schemaList[i];
                IDocModel schemaModel = docCollections[DbObjectType.Schema].ElementAt(i);
                // Each call appends this schema's objects of one type to a list shared by all
                // schemas. After the loop, Table holds the tables of every schema, in schema
                // order.
                AddDocList(docCollections, DbObjectType.XmlSchemaCollection, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.UserDataType, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.UserTableType, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.ClrDataType, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.Table, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.View, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.Synonym, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.Procedure, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.Function, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.Aggregate, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.TableValuedFunction, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.Rule, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.Default, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.Sequence, createModelsDelegate, schema, schemaModel, builderContext);
                AddDocList(docCollections, DbObjectType.Queue, createModelsDelegate, schema, schemaModel, builderContext);
            }

            // These types are read from the database itself, not per schema, and their models are
            // owned by the database model.
            AddDocList(docCollections, DbObjectType.Service, createModelsDelegate, databaseModel, parentModel, builderContext);
            AddDocList(docCollections, DbObjectType.FulltextCatalog, createModelsDelegate, databaseModel, parentModel, builderContext);
            AddDocList(docCollections, DbObjectType.FulltextStoplist, createModelsDelegate, databaseModel, parentModel, builderContext);
            AddDocList(docCollections, DbObjectType.PartitionFunction, createModelsDelegate, databaseModel, parentModel, builderContext);
            AddDocList(docCollections, DbObjectType.PartitionScheme, createModelsDelegate, databaseModel, parentModel, builderContext);
            AddDocList(docCollections, DbObjectType.SearchPropertyList, createModelsDelegate, databaseModel, parentModel, builderContext);

            // The grouping tree is built only when at least one schema model exists. Without
            // schemas, the per-type lists are still filled and used for dependencies, but no
            // Tables, Programmability or other groups are attached.
            if (docCollections[DbObjectType.Schema].Count() > 0)
            {
                CreateSecondaryCollection(docCollections[DbObjectType.Table], parentModel, "Tables", SytaTorUtils.GetStringResourceByType("Table", true), 1209);
                CreateSecondaryCollection(docCollections[DbObjectType.View], parentModel, "Views", SytaTorUtils.GetStringResourceByType("View", true), 1223);
                CreateSecondaryCollection(docCollections[DbObjectType.Synonym], parentModel, "Synonyms", SytaTorUtils.GetStringResourceByType("Synonym", true), 1246);
                // A grouping collection starts empty. Its sub-collections are attached as members
                // by CreateSecondaryCollection, not added as objects.
                var progCollection = CreateCollection(new List<DocModel>(), parentModel, "Programmability", DbObjectSqlSR.Programmability, 3329);
                parentModel.AddMember(new IncludableProperty(progCollection.Name, progCollection, PresentationType.Text, false, "Programmability"));
                CreateSecondaryCollection(docCollections[DbObjectType.Procedure], progCollection, "Procedures", SqlDocumenterSR.TreeNodeNameStoredProcedures, 1232);
                var funcCollection = CreateCollection(new List<DocModel>(), progCollection, "Functions", SytaTorUtils.GetStringResourceByType("Function", true), 1234);
                progCollection.AddMember(new IncludableProperty(funcCollection.Name, funcCollection, PresentationType.Text, false, "Functions"));
                CreateSecondaryCollection(docCollections[DbObjectType.TableValuedFunction], funcCollection, "TableValuedFunctions", SqlDocumenterSR.TreeNodeNameTableValuedFunctions, 1234);
                CreateSecondaryCollection(docCollections[DbObjectType.Function], funcCollection, "ScalarValuedFunctions", SqlDocumenterSR.TreeNodeNameScalarFunctions, 3349);
                CreateSecondaryCollection(docCollections[DbObjectType.Aggregate], funcCollection, "AggregateFunctions", SqlDocumenterSR.TreeNodeNameAggregateFunctions, 1234);
                CreateSecondaryCollection(docCollections[DbObjectType.Trigger], progCollection, "Triggers", SqlDocumenterSR.TreeNodeNameDatabaseTriggers, 1239);
                CreateSecondaryCollection(docCollections[DbObjectType.Assembly], progCollection, "Assemblies", SytaTorUtils.GetStringResourceByType("Assembly", true), 3320);
                var typesCollection = CreateCollection(new List<DocModel>(), progCollection, "Types", SqlDocumenterSR.Types, 1241);
                progCollection.AddMember(new IncludableProperty(typesCollection.Name, typesCollection, PresentationType.Text, false, "Types"));
                CreateSecondaryCollection(docCollections[DbObjectType.UserDataType], typesCollection, "UserDefinedDataTypes", SqlDocumenterSR.TreeNodeNameUserDefinedDataType, 1241);
                CreateSecondaryCollection(docCollections[DbObjectType.UserTableType], typesCollection, "UserDefinedTableTypes", SqlDocumenterSR.TreeNodeNameUserDefinedTableType, 3354);
                CreateSecondaryCollection(docCollections[DbObjectType.ClrDataType], typesCollection, "UserDefinedTypess", SqlDocumenterSR.TreeNodeNameUserDefinedType, 3352);
                CreateSecondaryCollection(docCollections[DbObjectType.XmlSchemaCollection], typesCollection, "XmlSchemaCollection", SytaTorUtils.GetStringResourceByType("XmlSchemaCollection", true), 1252);
                CreateSecondaryCollection(docCollections[DbObjectType.Rule], progCollection, "Rules", SytaTorUtils.GetStringResourceByType("Rule", true), 3334);
                CreateSecondaryCollection(docCollections[DbObjectType.Default], progCollection, "Defaults", SytaTorUtils.GetStringResourceByType("Default", true), 3323);
                CreateSecondaryCollection(docCollections[DbObjectType.Sequence], progCollection, "Sequences", SytaTorUtils.GetStringResourceByType("Sequence", true), 1244);

                // Called after all of Programmability's children are attached, including Functions
                // and Types, so nested objects can be found. The Objects property it adds holds a
                // list, not a collection, so later scans do not treat it as a sub-collection.
                AddObjectCollection(progCollection);
                AddObjectCollection(funcCollection);
                AddObjectCollection(typesCollection);

                var serverBrokerCollection = CreateCollection(new List<DocModel>(), parentModel, "ServiceBrokers", DbObjectSqlSR.ServiceBroker, 3336);
                parentModel.AddMember(new IncludableProperty(serverBrokerCollection.Name, serverBrokerCollection, PresentationType.Text, false, "ServiceBrokers"));
                CreateSecondaryCollection(docCollections[DbObjectType.MessageType], serverBrokerCollection, "MessageTypes", SqlDocumenterSR.TreeNodeNameMessageType, 3326);
                CreateSecondaryCollection(docCollections[DbObjectType.Contract], serverBrokerCollection, "Contracts", SytaTorUtils.GetStringResourceByType("Contract", true), 3336);
                CreateSecondaryCollection(docCollections[DbObjectType.Queue], serverBrokerCollection, "Queues", SytaTorUtils.GetStringResourceByType("Queue", true), 3330);
                CreateSecondaryCollection(docCollections[DbObjectType.Service], serverBrokerCollection, "Services", SytaTorUtils.GetStringResourceByType("Service", true), 3336);
                CreateSecondaryCollection(docCollections[DbObjectType.Route], serverBrokerCollection, "Routes", SytaTorUtils.GetStringResourceByType("Route", true), 3333);
                CreateSecondaryCollection(docCollections[DbObjectType.RemoteServiceBinding], serverBrokerCollection, "RemoteServiceBindings", SytaTorUtils.GetStringResourceByType("RemoteServiceBinding", true), 3331);
                CreateSecondaryCollection(docCollections[DbObjectType.BrokerPriority], serverBrokerCollection, "BrokerPriorities", SytaTorUtils.GetStringResourceByType("BrokerPriority", true), 3321);
                CreateSecondaryCollection(docCollections[DbObjectType.EventNotification], serverBrokerCollection, "EventNotifications", SytaTorUtils.GetStringResourceByType("EventNotification", true), 3324);

                AddObjectCollection(serverBrokerCollection);

                var storageCollection = CreateCollection(new List<DocModel>(), parentModel, "Storage", DbObjectSqlSR.Storage, 3338);
                parentModel.AddMember(new IncludableProperty(storageCollection.Name, storageCollection, PresentationType.Text, false, "Storage"));
                CreateSecondaryCollection(docCollections[DbObjectType.FulltextCatalog], storageCollection, "FullTextCatalogs", SytaTorUtils.GetStringResourceByType("FullTextCatalog", true), 3325);
                CreateSecondaryCollection(docCollections[DbObjectType.FulltextStoplist], storageCollection, "FullTextStoplists", SytaTorUtils.GetStringResourceByType("FullTextStoplist", true), 3337);
                CreateSecondaryCollection(docCollections[DbObjectType.PartitionFunction], storageCollection, "PartitionFunctions", SytaTorUtils.GetStringResourceByType("PartitionFunction", true), 3369);
                CreateSecondaryCollection(docCollections[DbObjectType.PartitionScheme], storageCollection, "PartitionSchemes", SytaTorUtils.GetStringResourceByType("PartitionScheme", true), 3328);
                CreateSecondaryCollection(docCollections[DbObjectType.SearchPropertyList], storageCollection, "SearchPropertyLists", SytaTorUtils.GetStringResourceByType("SearchPropertyList", true), 3347);

                AddObjectCollection(storageCollection);

                var serverSecurityCollection = CreateCollection(new List<DocModel>(), parentModel, "Security", DbObjectSqlSR.SecurityObjects, 3340);
                parentModel.AddMember(new IncludableProperty(serverSecurityCollection.Name, serverSecurityCollection, PresentationType.Text, false, "Security"));
                CreateSecondaryCollection(docCollections[DbObjectType.User], serverSecurityCollection, "Users", SytaTorUtils.GetStringResourceByType("User", true), 3339);
                
                var rolesCollection = CreateCollection(new List<DocModel>(), serverSecurityCollection, "Roles", SqlDocumenterSR.Roles, 3332);
                // Unlike the other grouping collections, Roles is attached with Group presentation
                // and the flag set to true.
                serverSecurityCollection.AddMember(new IncludableProperty(rolesCollection.Name, rolesCollection, PresentationType.Group, true, "Roles"));
                CreateSecondaryCollection(docCollections[DbObjectType.ApplicationRole], rolesCollection, "ApplicationRoles", SytaTorUtils.GetStringResourceByType("ApplicationRole", true), 3344);
                CreateSecondaryCollection(docCollections[DbObjectType.DatabaseRole], rolesCollection, "DatabaseRoles", SqlDocumenterSR.TreeNodeNameDatabaseRoles, 3332);
                CreateSecondaryCollection(docCollections[DbObjectType.Schema], serverSecurityCollection, "Schemas", SytaTorUtils.GetStringResourceByType("Schema", true), 3335);
                CreateSecondaryCollection(docCollections[DbObjectType.AsymmetricKey], serverSecurityCollection, "AsymmetricKeys", SytaTorUtils.GetStringResourceByType("AsymmetricKey", true), 3342);
                CreateSecondaryCollection(docCollections[DbObjectType.SymmetricKey], serverSecurityCollection, "SymmetricKeys", SytaTorUtils.GetStringResourceByType("SymmetricKey", true), 3341);
                CreateSecondaryCollection(docCollections[DbObjectType.Certificate], serverSecurityCollection, "Certificates", SytaTorUtils.GetStringResourceByType("Certificate", true), 3343);

                AddObjectCollection(serverSecurityCollection);
                AddObjectCollection(rolesCollection);
            }

            // Runs only on the full build, where a provider exists to supply each type's builder.
            if (_modelBuilderProvider != null)
            {
                BuildDependencies(docCollections);
            }
        }

        /// <summary>
        /// For each object type it asks the provider for that type's builder and passes every built
        /// model, along with the whole dictionary, so a model can find objects of any other type.
        /// Every key must have a builder, and every list entry must be a DocModel, or the foreach
        /// cast fails.
        /// </summary>
        private void BuildDependencies(IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
        {
            foreach (var dbObjectType in docCollections.Keys)
            {
                IModelBuilder builder = _modelBuilderProvider.GetBuilder(dbObjectType);
                foreach (DocModel documentItem in docCollections[dbObjectType])
                {
                    builder.BuildDependencies(documentItem, docCollections);
                }
            }
        }

        /// <summary>
        /// Wraps the models in a new collection and attaches it to parent as a member keyed by
        /// name. The collection is attached even when models is empty; empty ones are only filtered
        /// out later by AddObjectCollection.
        /// </summary>
        private void CreateSecondaryCollection(IEnumerable<IDocModel> models, DocModel parent, string name, string displayName, int imageId)
        {
            DocModelCollection localModel = CreateCollection(models, parent, name, displayName, imageId);
            parent.AddMember(new IncludableProperty(localModel.Name, localModel, PresentationType.Text, false, name));
        }

        /// <summary>
        /// Builds child models of one type from ownerObject's members. Each member is built with
        /// the builder for its own Type, so ownerObject must not be null and the provider must be
        /// set. When excludeSystemObject is true, members with IsSystem are skipped, so the result
        /// can be shorter than the member list.
        /// </summary>
        private IEnumerable<DocModel> CreateModels(DbObjectType docMemberType, IDbObjectModel ownerObject, IDocModel ownerModel, BuilderContext builderContext, bool excludeSystemObject = false)
        {
            IList<IDbObjectModel> objectList = null;
            objectList = ownerObject.Members.GetMembersOfType(docMemberType);
            var newList = new List<DocModel>(objectList.Count);
            

            for (int j = 0; j < objectList.Count; j++)
            {
                if (!excludeSystemObject || !objectList[j].IsSystem)
                {
                    DocModel model = (DocModel)_modelBuilderProvider.GetBuilder(objectList[j].Type).Build(objectList[j], ownerModel, builderContext);
                    newList.Add(model);
                }
            }

            return newList;
        }

        /// <summary>
        /// Appends to an existing list or creates a new one. The cast to List&lt;DocModel&gt; holds
        /// because every value stored in the dictionary by BuildCollections is a
        /// List&lt;DocModel&gt;. System objects are always kept here.
        /// </summary>
        private void AddDocList(Dictionary<DbObjectType, IEnumerable<IDocModel>> docCollections, DbObjectType DbObjectType, DocModelsBuilderDelegate createModelsDelegate, IDbObjectModel ownerObject, IDocModel ownerModel, BuilderContext builderContext)
        {
            IEnumerable<IDocModel> docList;
            if (docCollections.TryGetValue(DbObjectType, out docList))
                ((List<DocModel>) docList).AddRange(createModelsDelegate(DbObjectType, ownerObject, ownerModel, builderContext, false));
            else
            {
                docCollections[DbObjectType] = new List<DocModel>(createModelsDelegate(DbObjectType, ownerObject, ownerModel, builderContext, false));
            }
        }

        /// <summary>
        /// Adds an Objects member to the collection that lists only those child collections which
        /// have at least one object directly or anywhere below them. Empty groups are left out. For
        /// example, a Functions group whose three sub-collections are all empty does not appear.
        /// </summary>
        private void AddObjectCollection(DocModelCollection model)
        {
            var list = new List<DocModelCollection>();
            foreach (IProperty member in model.Members)
            {
                var collection = member.Value as DocModelCollection;
                if (collection != null)
                {
                    // Checking FirstOrDefault stops at the first element instead of counting the
                    // whole collection.
                    if (collection.Objects.FirstOrDefault() != null || HasSubCollectionObjects(collection))
                    {
                        list.Add(collection);
                    }
                }
            }

            model.AddMember(new Property("Objects", list, PresentationType.Collection, true, DocumenterSR.Objects));
        }

        /// <summary>
        /// A depth-first search over member collections. It returns true at the first collection
        /// with any object, directly or at any depth, and false when none is found. Members whose
        /// value is not a DocModelCollection are ignored.
        /// </summary>
        private bool HasSubCollectionObjects(DocModelCollection model)
        {
            foreach (IProperty member in model.Members)
            {
                var collection = member.Value as DocModelCollection;
                if (collection != null)
                {
                    if (collection.Objects.FirstOrDefault() != null)
                        return true;
                    if (HasSubCollectionObjects(collection))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps the three known access modes to the SQL keyword forms. Any other value falls
        /// through to the not-available value's text.
        /// </summary>
        private string RestrictAccessValueToString(RestrictAccess restrictAccess)
        {
            switch (restrictAccess)
            {
                case RestrictAccess.Multi:
                    return "MULTI_USER";
                case RestrictAccess.Restricted:
                    return "RESTRICTED_USER";
                case RestrictAccess.Single:
                    return "SINGLE_USER";
            }
            return NotAvailableValue.Value.ToString();
        }
        #endregion
    }
}
