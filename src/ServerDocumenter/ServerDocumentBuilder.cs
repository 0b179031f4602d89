/*
 * Turns a SQL Server object model into a document model tree for the server. The server node gets
 * its display name, every database built by the builder the provider hands out for that database's
 * type, and two property lists of server facts and settings. Databases are split by their system
 * flag into two named collections and also joined, system ones first, into one combined list.
 * Build(owner) instead makes a placeholder server holding one empty system database and one empty
 * user database, built without any provider. The provider and text cache come in through the
 * constructor and are kept for all later calls.
 */
using System;
using System.Collections.Generic;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.SqlServer.ModelBuilder;
using Devart.SytaTor.SqlServer;

namespace ServerDocumenter
{
    using DatabaseDocumenter;

    /// <summary>
    /// Serves two contracts: the normal builder contract, which needs a real SqlServerModel, and
    /// the empty builder contract, which needs only an owner.
    /// </summary>
    class ServerDocumentBuilder : IModelBuilder, IEmptyModelBuilder
    {
        /// <summary>
        /// Build uses this once per documented database to get the builder matching that database's
        /// object type; Build(owner) does not use it.
        /// </summary>
        private IModelBuilderProvider builderProvider;
        /// <summary>
        /// Passed to the SqlDatabaseModelBuilder that Build(owner) creates; the other Build does
        /// not read it.
        /// </summary>
        private ITextCache textCache;
        /// <summary>
        /// Stores both arguments as given without checking them for null, so a null provider would
        /// throw only when Build reaches a database it documents.
        /// </summary>
        public ServerDocumentBuilder(IModelBuilderProvider builderProvider, 
            ITextCache textCache)
        {
            this.builderProvider = builderProvider;
            this.textCache = textCache;
        }
        /// <summary>
        /// Produces the server tree shape with no database behind it: a node named Server with one
        /// placeholder system database and one placeholder user database, each wrapped in its own
        /// collection property.
        /// </summary>
        public IDocModel Build(IDocModel owner)
        {
            DocModel res = new DocModel("Server");
            res.Owner = owner;
            // Passes null where the other path would use a provider. The same builder instance
            // makes both placeholders, in separate calls that each take the server node as owner.
            SqlDatabaseModelBuilder emptyModelBuilder = new SqlDatabaseModelBuilder(null, textCache);

            var systemDatabase = (DocModel)emptyModelBuilder.Build(res);
            var systemDocModels = new List<DocModel>(1);
            systemDocModels.Add(systemDatabase);

            var userDatabase = (DocModel)emptyModelBuilder.Build(res);
            var userDocModels = new List<DocModel>(1);
            userDocModels.Add(userDatabase);

            // Unlike the real build, these collections get no display name or image and are
            // labelled with the generic objects caption.
            var databasesCollection = new DocModelCollection();
            databasesCollection.Name = "SystemDatabases";
            databasesCollection.AddObjects(systemDocModels, DocumenterSR.Objects, PresentationType.Short, false);
            res.AddMember(new Property("SystemDatabases", databasesCollection, false));
            // Reassigning the variable is safe because the first collection was already handed to
            // the SystemDatabases property added above.
            databasesCollection = new DocModelCollection();
            databasesCollection.Name = "UserDatabases";
            databasesCollection.AddObjects(userDocModels, DocumenterSR.Objects, PresentationType.Short, false);
            res.AddMember(new Property("UserDatabases", databasesCollection, false));
            return res;
        }
        /// <summary>
        /// Requires dbObject to be a SqlServerModel; any other type throws InvalidCastException at
        /// the cast. Members are added to res in this order: SystemDatabases, UserDatabases,
        /// Databases, ServerProperties, ServerSettings.
        /// </summary>
        public IDocModel Build(IDbObjectModel dbObject, IDocModel owner, BuilderContext context)
        {
            SqlServerModel model = (SqlServerModel)dbObject;
            var res = new DocModel("Server");
            res.Name = model.ServerName;
            res.Owner = owner;
            res.ImageId = 1203;
            // Servers under version 9000000 are still documented but get a marker in the name. For
            // example, ServerName SRV with version 8000000 becomes "SRV (Not Supported)".
            if(model.ServerVersion < 9000000)
            {
                res.Name += " (Not Supported)";
            }
            IList<IDbObjectModel> databaseModels = model.Members.GetMembersOfType(DbObjectType.Database);
            // Both lists are sized to the total database count, which is an upper bound because
            // each database lands in at most one of them.
            List<DocModel> systemDatabases = new List<DocModel>(databaseModels.Count),
                userDatabases = new List<DocModel>(databaseModels.Count);
            for (int i = 0; i < databaseModels.Count; i++)
            {
                SqlDatabaseModel databaseModel = (SqlDatabaseModel)databaseModels[i];
                // On Azure only the default database is documented. string.Equals compares
                // ordinally and case-sensitively, so with DefaultDatabase "Sales" a database named
                // "sales" or "master" is skipped and appears in no collection.
                if (model.IsAzure && !string.Equals(databaseModel.Name, model.DefaultDatabase))
                {
                    continue;
                }
                // The builder is chosen by the database's own Type, and the cast assumes that
                // builder returns a DocModel. Owner is set again after building so the node points
                // to this server whatever the builder assigned.
                var databaseDocModel = (DocModel)builderProvider.GetBuilder(databaseModel.Type).Build(databaseModel, res, context);
                databaseDocModel.Owner = res;
                // Each database goes to exactly one list according to IsSystem, keeping the order
                // of the server model's members.
                if (databaseModel.IsSystem)
                    systemDatabases.Add(databaseDocModel);
                else
                    userDatabases.Add(databaseDocModel);
            }
            // The collection gets its name, caption, image and databases, then is exposed as a
            // Short property; the same steps repeat for user databases below.
            var systemCollection = new DocModelCollection();
            systemCollection.Name = "SystemDatabases";
            systemCollection.DisplayName = DocumenterSR.SystemDatabases;
            systemCollection.ImageId = 3339;
            systemCollection.AddObjects(systemDatabases, DocumenterSR.SystemDatabases, PresentationType.Short, true);
            res.AddMember(new Property("SystemDatabases", systemCollection, PresentationType.Short, false,
                DocumenterSR.SystemDatabases));
            var userCollection = new DocModelCollection();
            userCollection.Name = "UserDatabases";
            userCollection.DisplayName = DocumenterSR.UserDatabases;
            userCollection.ImageId = 3339;
            userCollection.AddObjects(userDatabases, DocumenterSR.UserDatabases, PresentationType.Short, true);
            res.AddMember(new Property("UserDatabases", userCollection, PresentationType.Short, false,
                DocumenterSR.UserDatabases));
            // Feeds the Databases property: system databases first, then user databases, each
            // group in member order. The same DocModel instances appear here and in the two
            // collections.
            var allDatabases = new List<DocModel>();
            allDatabases.AddRange(systemDatabases);
            allDatabases.AddRange(userDatabases);
            res.AddMember(new IncludableProperty("Databases", allDatabases, PresentationType.Short, true,
                DocumenterSR.PropertyNameDatabases));
            // Capacity 12 equals the number of entries added below. The list is attached to res
            // before it is filled.
            var serverProperties = new IncludableList<IProperty>(12);
            res.AddMember(new IncludableProperty("ServerProperties", serverProperties, PresentationType.Standard, true,
                SqlDocumenterSR.PropertyNameProperties));
            serverProperties.Add(new IncludableProperty("ProductName", model.ProductName,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameProduct));
            serverProperties.Add(new IncludableProperty("ProductLevel", model.ProductLevel,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameProductLevel));
            serverProperties.Add(new IncludableProperty("Edition", model.Edition,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameEdition));
            serverProperties.Add(new IncludableProperty("ProductVersion", model.ProductVersion,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameVersion));
            // From here some values go through GetValueOrNotSupported, while the product fields
            // above and the collation below are passed as they are.
            serverProperties.Add(new IncludableProperty("Language", model.Language.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameLanguage));
            serverProperties.Add(new IncludableProperty("Collation", model.CollationName,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameCollationName));
            serverProperties.Add(new IncludableProperty("Platform", model.Platform.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNamePlatform));
            serverProperties.Add(new IncludableProperty("OSVersion", model.WindowsVersion.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameOSVersion));
            serverProperties.Add(new IncludableProperty("Processors", model.ProcessorCount.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameProcessors));
            serverProperties.Add(new IncludableProperty("PhysicalMemory", model.PhysicalMemory.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNamePhysycalMemory));
            serverProperties.Add(new IncludableProperty("Clustered", model.IsClustered.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameClustered));
            serverProperties.Add(new IncludableProperty("RootDirectory", model.RootDirectory.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameRootDirectory));
            // Attached before it is filled, like the properties list; each entry is a Detailed
            // property keyed by its model member name.
            var registrySettings = new IncludableList<IProperty>(23);
            res.AddMember(new IncludableProperty("ServerSettings", registrySettings,
                PresentationType.Standard, true, DocumenterSR.Settings));
            // The three default file locations use GetValueOrNotAvailable, a different fallback
            // from the GetValueOrNotSupported used by other optional settings.
            registrySettings.Add(new IncludableProperty("DefaultDataLocation", model.DefaultDataLocation.GetValueOrNotAvailable(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameDefaultDataFilePath));
            registrySettings.Add(new IncludableProperty("DefaultLogLocation", model.DefaultLogLocation.GetValueOrNotAvailable(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameDefaultLogFilePath));
            registrySettings.Add(new IncludableProperty("DefaultBackupLocation", model.DefaultBackupLocation.GetValueOrNotAvailable(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameDefaultBackupFilePath));
            registrySettings.Add(new IncludableProperty("MaxRecoveryInterval", model.MaxRecoveryInterval,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameRecoveryInterval));
            registrySettings.Add(new IncludableProperty("DefaultFillFactor", model.DefaultFillFactor,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameDefaultIndexFillFactor));
            registrySettings.Add(new IncludableProperty("MediaRetention", model.MediaRetention,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameDefaultBackupMediaRetention));
            registrySettings.Add(new IncludableProperty("BackupCompressionEnabled", model.BackupCompressionEnabled.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameCompressBackup));
            registrySettings.Add(new IncludableProperty("NestedTriggersEnabled", model.NestedTriggersEnabled.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameNestedTriggersEnabled));
            registrySettings.Add(new IncludableProperty("RecursionTriggersEnabled", model.RecursionTriggersEnabled,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameAllowTriggersToFireOthers));
            // The cast to Enum makes the call bind to the GetValueOrNotSupported form that takes
            // an Enum; FilestreamAccessLevel below does the same.
            registrySettings.Add(new IncludableProperty("FullTextUpgrade", ((Enum)model.FullTextUpgrade).GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameFullTextUpgradeOptions));
            registrySettings.Add(new IncludableProperty("DefaultLanguage", model.DefaultLanguage,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameDefaultLanguage));
            registrySettings.Add(new IncludableProperty("DefaultFulltextLanguage", model.DefaultFulltextLanguage,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameDefaultFulltextLanguage));
            registrySettings.Add(new IncludableProperty("DefaultFulltextLanguageLCID", model.DefaultFulltextLanguageLCID,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameDefaultFulltextLanguageLCID));
            registrySettings.Add(new IncludableProperty("NetworkPacketSize", model.NetworkPacketSize,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameNetworkPacketSize));
            registrySettings.Add(new IncludableProperty("TwoDigitYearCutoff", model.TwoDigitYearCutoff,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameTwoDigitYearCutoff));
            registrySettings.Add(new IncludableProperty("MaxTextReplicationSize", model.MaxTextReplicationSize,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameMaxTextReplicationSize));
            registrySettings.Add(new IncludableProperty("NumberOfLocks", model.NumberOfLocks,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameLocks));
            registrySettings.Add(new IncludableProperty("BlockedProcessThreshold", model.BlockedProcessThreshold.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameBlockedProcessThreshold));
            registrySettings.Add(new IncludableProperty("CursorThreshold", model.CursorThreshold,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameCursorThreshold));
            registrySettings.Add(new IncludableProperty("ParallelismCostThreshold", model.ParallelismCostThreshold,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameParallelismCostThreshold));
            registrySettings.Add(new IncludableProperty("ScanForStartupStoredProcedures", model.ScanForStartupStoredProcedures,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameScanForStartupProcedures));
            registrySettings.Add(new IncludableProperty("TransformNoiseWords", model.TransformNoiseWords.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameTransformNoiseWords));
            registrySettings.Add(new IncludableProperty("FilestreamAccessLevel", ((Enum)model.FilestreamAccessLevel).GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameFilestreamAccessLevel));
            registrySettings.Add(new IncludableProperty("AdHocDistributedQueriesEnabled", model.AdHocDistributedQueriesEnabled.GetValueOrNotSupported(),
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameOptimizeForAdHocWorkloads));
            registrySettings.Add(new IncludableProperty("RemoteLoginTimeout", model.RemoteLoginTimeout,
                PresentationType.Detailed, SqlDocumenterSR.PropertyNameRemoteLoginTimeout));

            // res carries its five members in the order they were added.
            return res;
        }
        public void BuildDependencies(IDocModel dbObject, IDictionary<DbObjectType, IEnumerable<IDocModel>> docCollections)
		{		
		}
    }
}
