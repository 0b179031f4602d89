/*
 * Builds the tree of SQL Server metadata readers that a documentation run executes, registering
 * each reader with the context and linking a child to its parent by passing the parent reader's
 * Name to SetParentName. PrepareReaders runs first: it can point the locked connection at the
 * target catalog, then loads the distinct class codes found in sys.database_permissions and
 * sys.extended_properties into two lists. FillReaders then registers either a server-level or a
 * database-level set of readers, gated by the server version number, the IsSqlAzure property and
 * those two lists. If FillReaders runs with no completed PrepareReaders, both lists are null and
 * every class check passes.
 */
using Devart.Data.SqlServer;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjectModels.SqlServer;
using Devart.SytaTor.Repository;
using Devart.SytaTor.Utils;
using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using AsymmetricKeyQueries;
using Assemblies;
using ClrObjects;
using ContractPropertyQueries;
using DatabasePermissions;
using DatabaseQueries;
using DatabaseReaders;
using RolesReport;
using DataTypes;
using DbObjectReaders;
using Endpoints;
using EventNotificationPropertyQueries;
using ForeignKeyColumns;
using ForeignKeys;
using FulltextCatalogs;
using FulltextIndexColumns;
using FulltextIndexes;
using FilteredIndexes;
using FunctionIndexes;
using FunctionParameters;
using Functions;
using IndexColumns;
using MessageTypePropertyQueries;
using ObjectExtendedProperties;
using ObjectPermissions;
using ParameterProperties;
using PartitionFunctionProperties;
using PartitionFunctionRanges;
using PartitionFunctions;
using PartitionSchemeFilegroups;
using PartitionSchemeProperties;
using PartitionSchemes;
using Permissions;
using ProcedureBodies;
using ProcedureDependencies;
using ProcedureMetadata;
using ProcedureParameters;
using QueuePropertyQueries;
using RemoteServiceBindingPropertyQueries;
using RemoteServiceBindingsReport;
using RoleMembersReport;
using Roles;
using RoutePropertyQueries;
using RoutesReport;
using RulesReport;
using SchemaExtendedPropertiesReport;
using SchemaObjects;
using SchemasReport;
using SequenceQueries;
using ServerInfoQueries;
using ServiceContractUsageQueries;
using ServicePropertyQueries;
using ServiceQueues;
using ServiceBrokerModels;
using Sql.DdlTriggerExtendedProperties;
using Sql.DdlTriggers;
using Sql.DefaultConstraints;
using Sql.Defaults;
using Sql.DmlTriggers;
using Sql.EncryptionProperties;
using Sql.EventNotifications;
using Sql2008ObjectDetails;
using Sql2008Objects;
using SearchPropertyListPropertiesReport;
using SearchPropertyListsReport;
using SqlServer.ClrDataTypes;
using SqlServer.ColumnExtendedProperties;
using SqlServer.Columns;
using SqlServer.ConstraintExtendedProperties;
using SqlServer.ContractMessages;
using SqlServer.Contracts;
using SqlServer.ExtendedPropertyMetadata;
using SqlServer.ViewMetadata;
using SqlServer.XmlSchemaCollectionMetadata;
using SqlServerIndexPropertyReaders;
using SqlServerLoginReaders;
using SqlServerMessageTypeReaders;
using StatisticsModels;
using StatisticsColumnModels;
using SymmetricKeyModels;
using SymmetricKeyQueries;
using SymmetricKeyQueries2;
using SynonymQueries;
using SynonymProperties;
using TableIndexesQueries;
using TableTypeConstraints;
using TableTypeIndexes;
using TableTypesReport;
using TriggerEventsReport;
using TriggerOrdersReport;
using TypePermissions;
using UserLoginMappings;
using UsersReport;
using ViewIndexesReport;

namespace App.ServerReaders
{
    /// <summary>
    /// Провайдер, регистрирующий читателей метаданных SQL Server для генерации документации
    /// </summary>
    internal class ServerReaderProvider : IServerReaderProvider
    {
        /// <summary>
        /// This holds the distinct class values from sys.database_permissions in the current
        /// database. It stays null until PrepareReaders runs.
        /// </summary>
        private List<int> supportedPermissionClasses;
        /// <summary>
        /// Distinct class codes from sys.extended_properties in the current database. The int
        /// overload of CheckSupportedClass reads it, and FillExtendedPropertyReaders uses that
        /// overload to gate its readers. Like the permission list, it stays null until
        /// PrepareReaders gets past its early return and its first query, and a null list makes
        /// each extended property check return true.
        /// </summary>
        private List<int> supportedExtendedPropertyClasses;

        /// <summary>
        /// Подготовка аналитических объектов
        /// </summary>
        /// <param name="connectionSupport">Подключение</param>
        /// <param name="context">Контекст генерации</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PrepareReaders(IDataConnectionSupport connectionSupport, IServerReaderContext context)
        {
            // An empty or null database name ends the method before any connection is touched.
            // Both class lists then keep their earlier values, which are null on a fresh instance,
            // so the later class checks let every reader through.
            string databaseName = context.GetDatabaseName();

            if (string.IsNullOrEmpty(databaseName))
            {
                return;
            }

            // The connection is taken from connectionSupport under a lock and must be handed back
            // through UnlockIDbConnection. The finally block below does this on every path past
            // this point. The command starts with empty text; QueryHelper.ExecuteReader supplies
            // the SQL for each of the two queries, and both run over this one connection.
            IDbConnection connection = connectionSupport.LockIDbConnection(null);
            IDbCommandExtension command = connectionSupport.CreateCommand(string.Empty);
            ((IDbCommand)command).Connection = connection;
            // Starts as false so that when the connection already points at the right catalog, the
            // finally block only unlocks it and does not close or remove it.
            bool temporaryConnection = false;

            try
            {
                // Change active database
                if (databaseName != connection.Database && string.IsNullOrEmpty(context.GetRootModel(DbObjectType.Server).Name))
                {
                    // Reached only when the connection's current database differs from the
                    // requested one and the server root model has an empty name. The new
                    // connection string keeps every setting of the current one but swaps in the
                    // target catalog. The password is taken from the live SqlConnection object and
                    // written into the builder, so the rebuilt string carries the password that
                    // connection holds.
                    SqlConnectionStringBuilder cs = new SqlConnectionStringBuilder(connection.ConnectionString);
                    cs.InitialCatalog = databaseName;
                    cs.Password = ((SqlConnection)connection).Password;

                    // This flag marks that this method reopens the connection on another catalog.
                    // The finally block closes and removes such a connection, also when the
                    // reopening fails, so it is not handed back to other users pointed at the
                    // wrong database.
                    temporaryConnection = true;

                    // The connection is closed first so that its connection string can be replaced
                    // and the connection reopened on the new catalog. A connection that is already
                    // closed is left as it is.
                    if (connection.State != ConnectionState.Closed)
                    {
                        connection.Close();
                    }

                    // After Open succeeds, every query on this connection, including the two class
                    // lookups below, runs against the catalog named by databaseName. If Open
                    // throws, the flag is already set and the finally block still closes and
                    // removes the connection.
                    connection.ConnectionString = cs.ToString();
                    connection.Open();
                }

                // A fresh list is made on every run, so codes from an earlier database do not
                // carry over. The capacity of 10 is only a starting size; the list grows as
                // needed.
                this.supportedPermissionClasses = new List<int>(10);

                // The using block disposes the data reader before the next query runs on the same
                // command and connection. Disposing it first lets the command be reused for the
                // second query.
                using (IDataReader dataReader = QueryHelper.ExecuteReader(command, "SELECT DISTINCT class FROM sys.database_permissions", connectionSupport.ServerInformation))
                {
                    while (dataReader.Read())
                    {
                        // Column 0 is the class column of the DISTINCT query, so each code is
                        // added once. For example, a database whose permissions rows hold classes
                        // 0, 1 and 3 yields the list [0, 1, 3], and only types that map to one of
                        // those codes pass CheckSupportedClass.
                        supportedPermissionClasses.Add(dataReader.GetInt32(0));
                    }
                }

                // Filled the same way as the permission list, but from sys.extended_properties. If
                // the first query threw, this line is never reached and this list stays at its
                // earlier value, null on a fresh instance.
                this.supportedExtendedPropertyClasses = new List<int>(10);

                // Same pattern as the permission query: one int column of distinct class codes,
                // read to the end and disposed before the finally block runs.
                using (IDataReader dataReader = QueryHelper.ExecuteReader(command, "SELECT DISTINCT class FROM sys.extended_properties", connectionSupport.ServerInformation))
                {
                    while (dataReader.Read())
                    {
                        supportedExtendedPropertyClasses.Add(dataReader.GetInt32(0));
                    }
                }
            }
            finally
            {
                // Runs on success and on failure alike. The command is disposed and the local
                // cleared so that it is not used again.
                if (command != null)
                {
                    ((IDisposable)command).Dispose();
                    command = null;
                }

                if (connection != null)
                {
                    // The connection is always unlocked, whether or not it was switched. Only a
                    // connection that this method reopened on another catalog is then closed and
                    // removed from connectionSupport. A connection that was already on the right
                    // database goes back to the pool still open.
                    connectionSupport.UnlockIDbConnection(connection, false);

                    if (temporaryConnection)
                    {
                        connection.Close();
                        connectionSupport.RemoveIDbConnection(connection);
                    }

                    // Clearing the local has no effect outside the method; the object itself is
                    // still owned by connectionSupport unless it was removed just above.
                    connection = null;
                }
            }
        }

        /// <summary>
        /// Получить модель сервера
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDbObjectModel GetServerModel(ILocation context)
        {
            // A new SqlServerModel is built from the given location on every call; nothing is
            // cached in this provider.
            return new SqlServerModel(context);
        }

        /// <summary>
        /// Заполнение списка аналитических объектов
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillReaders(IServerReaderContext context)
        {
            // On a server whose version number is below 9000000, only the server information query
            // is registered, for any parent type, and no schema, table or permission readers are
            // added at all.
            if (this.Sql2000(context))
            {
                var currentServer = new ServerInfoQuery();

                context.AddReader(currentServer);
                return;
            }

            // The parent type selects the branch. A parent that is neither Server nor Database
            // gets no readers from this method.
            if (context.Parent.Type == DbObjectType.Server)
            {
                this.FillServerReaders(context);
            }
            else if (context.Parent.Type == DbObjectType.Database)
            {
                // On the database path this reader is not itself passed to AddReader. It only
                // supplies its Name as the parent name for the database-level readers that hang
                // under it.
                var currentDatabase = new SqlServerDatabaseReader();

                this.FillDatabaseReaders(context, currentDatabase);
            }
        }

        /// <summary>
        /// Заполнение списка аналитических объектов для сервера
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void FillServerReaders(IServerReaderContext context)
        {
            // Computed once here and reused for both the login reader and the endpoint reader.
            var notSqlAzure = !this.SqlAzure(context);

            if (notSqlAzure)
            {
                // Logins are registered only for servers where IsSqlAzure is false, and this
                // reader gets no parent name.
                context.AddReader(new LoginReader());
            }

            // The server information reader is registered on both the server path and the early
            // return in FillReaders, and here its Name becomes the parent of the database reader.
            var currentServer = new ServerInfoQuery();

            context.AddReader(currentServer);

            var currentDatabase = new SqlServerDatabaseReader();

            // Links the database reader under the server information reader, so the server tree
            // runs server, then database, then roles and endpoints below it.
            currentDatabase.SetParentName(currentServer.Name);
            context.AddReader(currentDatabase);

            // Passing true builds the role and event notification readers in their server-level
            // form. The database path calls the same method with false.
            this.FillRoleReaders(context, currentDatabase, true);

            if (notSqlAzure && !this.Sql2000(context))
            {
                // Endpoints need both conditions: a server that is not SQL Azure and a version
                // number of at least 9000000. They are parented to the database reader.
                var endpointReader = new SqlServerEndpointReader();
                endpointReader.SetParentName(currentDatabase.Name);
                context.AddReader(endpointReader);
            }
        }

        /// <summary>
        /// Заполнение списка аналитических объектов для базы данных
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillDatabaseReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // Encryption properties need a version number of at least 10000000 and a server that
            // is not SQL Azure. This reader, like the backup and file readers below, is added with
            // no parent name.
            if (this.MinimumSql2008(context) && !this.SqlAzure(context))
            {
                context.AddReader(new EncryptionPropertyReader());
            }

            if (!this.SqlAzure(context))
            {
                // Backup details are skipped on SQL Azure. The file reader on the next step is
                // added unconditionally, for every version and host.
                context.AddReader(new DatabaseBackupProperties.DatabaseBackupFetcher());
            }
            context.AddReader(new DatabaseReaders.DatabaseFileReader());

            // The schema reader is parented to the database reader and its Name becomes the parent
            // of every schema-scoped reader registered by the helpers below.
            var currentSchema = new SchemasReader();

            currentSchema.SetParentName(currentDatabase.Name);
            context.AddReader(currentSchema);

            // Registers the assembly reader and its file reader. The helpers run in a fixed order,
            // so the context receives readers in that order; each one takes either the database
            // reader or the schema reader as its parent source.
            this.FillSchemaReaders(context, currentDatabase);

            // Registers users, roles, role members and, outside SQL Azure, the user-to-login
            // mappings.
            this.FillPrincipalReaders(context, currentDatabase);

            // Registers the database-level role and event notification readers by passing false.
            this.FillRoleReaders(context, currentDatabase, false);

            this.FillSynonymReaders(context, currentDatabase);

            // Registers the XML schema collection reader under the schema reader, skipped on SQL
            // Azure and on version numbers below 9000000.
            this.FillDefaultReaders(context, currentSchema);

            // Registers data types, CLR data types from 9000000 up, and the table type reader
            // family from 10000000 up.
            this.FillTypeReaders(context, currentSchema);

            this.FillTableObjectReaders(context, currentSchema);

            this.FillViewReaders(context, currentSchema);

            this.FillFunctionReaders(context, currentSchema);

            this.FillRoutineReaders(context, currentSchema);

            // Registers the permission readers; most of them are gated by the classes
            // PrepareReaders found in sys.database_permissions.
            this.FillObjectTypeReaders(context, currentDatabase);

            // Registers the Service Broker readers: message types, contracts, services, routes,
            // bindings, queues, broker priorities from 10000000 up, and then their property
            // readers.
            this.FillTableReaders(context, currentDatabase, currentSchema);

            // Registers the general schema object reader, which has no version or host gate.
            this.FillSequenceReaders(context, currentSchema);

            // Registers the sequence reader, only from version number 11000000 up and outside SQL
            // Azure.
            this.FillSql2012SchemaReaders(context, currentSchema);

            // Registers the DML and DDL trigger readers with their order and event readers.
            this.FillKeyReaders(context, currentDatabase, currentSchema);

            // Registers the rule and default readers under the schema reader.
            this.FillServiceBrokerReaders(context, currentSchema);

            // Registers the fulltext catalog reader, only outside SQL Azure.
            this.FillSqlAzureReaders(context, currentDatabase);

            // Registers symmetric keys, asymmetric keys and the symmetric key mechanism reader.
            this.FillEncryptionKeyReaders(context, currentDatabase);

            // Registers the CLR object reader under the database reader.
            this.FillAssemblyReaders(context, currentDatabase);

            // Registers the database object reader and its detail reader from version number
            // 10000000 up.
            this.FillSpatialReaders(context, currentDatabase);

            // Registers the search property list readers from version number 11000000 up, outside
            // SQL Azure.
            this.FillSql2012Readers(context, currentDatabase);

            // Registers the partition function and partition scheme readers with their ranges and
            // filegroups.
            this.FillProcedureReaders(context, currentDatabase);

            // Registers the extended property readers, each gated by a class code found in
            // sys.extended_properties.
            this.FillExtendedPropertyReaders(context, currentDatabase, currentSchema);

            // Registers the certificate reader last, outside SQL Azure and only from version
            // number 9000000 up.
            this.FillServerCertificateReaders(context, currentDatabase);
        }

        /// <summary>
        /// Заполнение объектов SQL 2012 уровня базы данных
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillSql2012Readers(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // Needs a version number of at least 11000000 on a server that is not SQL Azure; for
            // example, 10500000 fails the version test and nothing is added.
            if (this.SqlAzure(context) || !this.MinimumSql2012(context))
            {
                return;
            }

            var objectReader = new SearchPropertyListsReader();

            objectReader.SetParentName(currentDatabase.Name);
            context.AddReader(objectReader);

            var detailReader = new SearchPropertyListPropertiesReader();

            // The detail reader is parented to the list reader, so each property row is tied to
            // its search property list.
            detailReader.SetParentName(objectReader.Name);
            context.AddReader(detailReader);
        }

        /// <summary>
        /// Заполнение сборок и их файлов
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillSchemaReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // Assemblies are skipped below version number 9000000; the assembly file reader is
            // parented to the assembly reader.
            if (this.Sql2000(context))
            {
                return;
            }

            var assemblyReader = new AssembliesReader();

            assemblyReader.SetParentName(currentDatabase.Name);
            context.AddReader(assemblyReader);

            var assemblyFilesReader = new AssemblyFiles.AssemblyFilesFetcher();

            assemblyFilesReader.SetParentName(assemblyReader.Name);
            context.AddReader(assemblyFilesReader);
        }

        /// <summary>
        /// Заполнение ролей и уведомлений о событиях
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        /// <param name="serverLevel">Признак уровня сервера</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillRoleReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase, bool serverLevel)
        {
            // Shared by the server path with serverLevel true and the database path with false. On
            // SQL Azure or below version number 9000000 neither the role reader nor the event
            // notification reader is added.
            if (this.SqlAzure(context) || this.Sql2000(context))
            {
                return;
            }

            var roleReader = new RoleReader(serverLevel);

            roleReader.SetParentName(currentDatabase.Name);
            context.AddReader(roleReader);

            // The event notification reader takes the same serverLevel flag and is parented to the
            // role reader's Name, not to the database reader.
            var eventNotificationReader = new EventNotificationReader(serverLevel);

            eventNotificationReader.SetParentName(roleReader.Name);
            context.AddReader(eventNotificationReader);
        }

        /// <summary>
        /// Заполнение пользовательских типов данных
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillTypeReaders(IServerReaderContext context, SchemasReader currentSchema)
        {
            // Data types are registered for every version and host; only the two later groups are
            // gated by version.
            var dataTypeReader = new DataTypeReader();

            dataTypeReader.SetParentName(currentSchema.Name);
            context.AddReader(dataTypeReader);

            if (this.Sql2005AndUp(context))
            {
                // Added from version number 9000000 up, parented to the same schema reader as the
                // plain data types.
                var clrDataTypesReader = new ClrDataTypesReader();

                clrDataTypesReader.SetParentName(currentSchema.Name);
                context.AddReader(clrDataTypesReader);
            }

            if (this.MinimumSql2008(context))
            {
                // All six table type readers are created and linked before any of them is added.
                // Columns, indexes, constraints and defaults hang under the table type reader, and
                // index columns hang under the index reader, giving a two-level chain below the
                // schema.
                var tableTypeReader = new TableTypesQuery();
                var tableTypeColumnReader = new TableTypeColumnLister();
                var tableTypeIndexReader = new TableTypeIndexes2();
                // The shared index column reader class is given UserTableType here; the table,
                // view and function helpers build it with their own types.
                var tableTypeIndexColumnReader = new IndexColumnReader(DbObjectType.UserTableType);
                var tableTypeConstraintReader = new TableTypeConstraintLister();
                var tableTypeDefaultReader = new TableTypeDefaultConstraints();

                tableTypeReader.SetParentName(currentSchema.Name);
                tableTypeColumnReader.SetParentName(tableTypeReader.Name);
                tableTypeIndexReader.SetParentName(tableTypeReader.Name);
                tableTypeIndexColumnReader.SetParentName(tableTypeIndexReader.Name);
                tableTypeConstraintReader.SetParentName(tableTypeReader.Name);
                tableTypeDefaultReader.SetParentName(tableTypeReader.Name);

                context.AddReader(tableTypeReader);
                context.AddReader(tableTypeColumnReader);
                context.AddReader(tableTypeIndexReader);
                context.AddReader(tableTypeIndexColumnReader);
                context.AddReader(tableTypeConstraintReader);
                context.AddReader(tableTypeDefaultReader);
            }
        }

        /// <summary>
        /// Заполнение синонимов
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillSynonymReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // On SQL Azure neither the synonym reader nor the synonym properties reader is added.
            if (this.SqlAzure(context))
            {
                return;
            }

            var synonymReader = new SynonymsQuery();

            synonymReader.SetParentName(currentDatabase.Name);
            context.AddReader(synonymReader);

            var synonymPropertiesReader = new SynonymPropertiesReader();

            // The properties reader is parented to the database reader, the same parent as the
            // synonym reader, rather than to the synonym reader's Name.
            synonymPropertiesReader.SetParentName(currentDatabase.Name);
            context.AddReader(synonymPropertiesReader);
        }

        /// <summary>
        /// Заполнение пользователей и ролей базы данных
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillPrincipalReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // Users and roles are parented to the database reader with no version or host gate;
            // only the login mapping step below checks for SQL Azure.
            var usersReader = new UsersQuery();

            usersReader.SetParentName(currentDatabase.Name);

            var rolesReader = new RolesReader();

            rolesReader.SetParentName(currentDatabase.Name);

            // The false argument is passed to the role members reader; its meaning lies in that
            // class. The reader is parented to the roles reader's Name.
            var roleMembersReader = new RoleMembersReader(false);

            roleMembersReader.SetParentName(rolesReader.Name);

            // The three readers are added only after all parent names are set, users first, then
            // roles, then role members.
            context.AddReader(usersReader);
            context.AddReader(rolesReader);
            context.AddReader(roleMembersReader);

            // The users and roles readers are passed on so the login mapping reader can take their
            // names as parents.
            this.FillLoginMappingReaders(context, usersReader, rolesReader);
        }

        /// <summary>
        /// Заполнение объектов Service Broker
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillTableReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase, SchemasReader currentSchema)
        {
            // Everything this method registers, including the property readers from
            // FillCertificateReaders, is skipped on SQL Azure or below version number 9000000.
            if (this.SqlAzure(context) || this.Sql2000(context))
            {
                return;
            }

            var messageTypeReader = new MessageTypeReader();

            messageTypeReader.SetParentName(currentDatabase.Name);
            context.AddReader(messageTypeReader);

            // The contract messages reader is parented to the contracts reader's Name; both are
            // added only after both are linked.
            var contractsReader = new ContractsReader();
            var contractMessagesReader = new ContractMessagesReader();

            contractMessagesReader.SetParentName(contractsReader.Name);
            contractsReader.SetParentName(currentDatabase.Name);
            context.AddReader(contractsReader);
            context.AddReader(contractMessagesReader);

            var servicesReader = new ServiceReader();
            // Service contract usages are parented to the services reader, so each usage row
            // belongs to a service.
            var serviceContractsReader = new ServiceContractUsagesQuery();

            servicesReader.SetParentName(currentDatabase.Name);
            serviceContractsReader.SetParentName(servicesReader.Name);
            context.AddReader(servicesReader);
            context.AddReader(serviceContractsReader);

            var routesReader = new RoutesReader();

            routesReader.SetParentName(currentDatabase.Name);
            context.AddReader(routesReader);

            var bindingsReader = new RemoteServiceBindingReader();

            bindingsReader.SetParentName(currentDatabase.Name);
            context.AddReader(bindingsReader);

            // Queues are the only Service Broker reader here parented to the schema reader instead
            // of the database reader.
            var queueReader = new QueueLoader();

            queueReader.SetParentName(currentSchema.Name);
            context.AddReader(queueReader);

            if (this.MinimumSql2008(context))
            {
                // Broker priorities are added only from version number 10000000 up.
                var prioritiesReader = new BrokerPriorities.BrokerPrioritiesFetcher();

                prioritiesReader.SetParentName(currentDatabase.Name);
                context.AddReader(prioritiesReader);
            }

            // Adds the property readers for message types, contracts, queues, services, routes,
            // bindings and event notifications. Its own SQL Azure check is already passed by the
            // time this line runs.
            this.FillCertificateReaders(context, currentDatabase);
        }

        /// <summary>
        /// Заполнение свойств объектов Service Broker
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillCertificateReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // Also returns early on SQL Azure, so a direct call from anywhere else follows the
            // same rule as the call above.
            if (this.SqlAzure(context))
            {
                return;
            }

            // All seven property readers are parented to the database reader and added in one
            // batch after they are built; none of them has a version gate of its own.
            var messageTypePropertiesReader = new MessageTypePropertiesQuery();
            messageTypePropertiesReader.SetParentName(currentDatabase.Name);

            var contractPropertiesReader = new ContractPropertiesQuery();
            contractPropertiesReader.SetParentName(currentDatabase.Name);

            var queuePropertiesReader = new QueuePropertiesQuery();
            queuePropertiesReader.SetParentName(currentDatabase.Name);

            var servicePropertiesReader = new ServicePropertiesQuery();
            servicePropertiesReader.SetParentName(currentDatabase.Name);

            var routePropertiesReader = new RoutePropertiesQuery();
            routePropertiesReader.SetParentName(currentDatabase.Name);

            var bindingPropertiesReader = new RemoteServiceBindingPropertiesQuery();
            bindingPropertiesReader.SetParentName(currentDatabase.Name);

            var notificationPropertiesReader = new EventNotificationPropertiesQuery();
            notificationPropertiesReader.SetParentName(currentDatabase.Name);

            context.AddReader(messageTypePropertiesReader);
            context.AddReader(contractPropertiesReader);
            context.AddReader(queuePropertiesReader);
            context.AddReader(servicePropertiesReader);
            context.AddReader(routePropertiesReader);
            context.AddReader(bindingPropertiesReader);
            context.AddReader(notificationPropertiesReader);
        }

        /// <summary>
        /// Заполнение CLR объектов
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillAssemblyReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // CLR objects are skipped on SQL Azure and below version number 9000000.
            if (this.SqlAzure(context) || this.Sql2000(context))
            {
                return;
            }

            var clrObjectsReader = new ClrObjectsReader();

            clrObjectsReader.SetParentName(currentDatabase.Name);
            context.AddReader(clrObjectsReader);
        }

        /// <summary>
        /// Заполнение объектов схемы
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillSequenceReaders(IServerReaderContext context, SchemasReader currentSchema)
        {
            // No version or host gate: the schema object reader is registered for every server
            // that reaches the database path.
            var schemaObjectsReader = new SchemaObjectsReader();

            schemaObjectsReader.SetParentName(currentSchema.Name);
            context.AddReader(schemaObjectsReader);
        }

        /// <summary>
        /// Заполнение последовательностей
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillSql2012SchemaReaders(IServerReaderContext context, SchemasReader currentSchema)
        {
            if (this.SqlAzure(context))
            {
                return;
            }

            // Sequences need version number 11000000 or higher; below that, this method adds
            // nothing.
            if (this.MinimumSql2012(context))
            {
                var sequenceReader = new SequenceQuery();

                sequenceReader.SetParentName(currentSchema.Name);
                context.AddReader(sequenceReader);
            }
        }

        /// <summary>
        /// Заполнение таблиц, их колонок, индексов и ограничений
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillTableObjectReaders(IServerReaderContext context, SchemasReader currentSchema)
        {
            // Builds the table reader tree under the schema reader: columns, indexes, fulltext
            // indexes, checks, defaults, statistics and foreign keys hang under the table reader,
            // and each of these can have its own child reader.
            var tableReader = new TableLister();

            tableReader.SetParentName(currentSchema.Name);
            context.AddReader(tableReader);

            // The column reader class is shared with views and table-valued functions; the
            // DbObjectType argument picks the table form.
            var columnReader = new ColumnsReader(DbObjectType.Table);

            columnReader.SetParentName(tableReader.Name);
            context.AddReader(columnReader);

            var indexReader = new TableIndexesConstraintsQuery();

            indexReader.SetParentName(tableReader.Name);
            context.AddReader(indexReader);

            // Index columns are parented to the index reader, not to the table reader, so they
            // form a second level below the table.
            var indexColumnReader = new IndexColumnReader(DbObjectType.Table);

            indexColumnReader.SetParentName(indexReader.Name);
            context.AddReader(indexColumnReader);

            if (this.MinimumSql2008(context))
            {
                // Filtered index details need version number 10000000 or higher and are parented
                // to the index reader.
                var filteredIndexReader = new FilteredIndexReader(DbObjectType.Table);

                filteredIndexReader.SetParentName(indexReader.Name);
                context.AddReader(filteredIndexReader);
            }

            if (!this.SqlAzure(context))
            {
                // Fulltext indexes and their columns are skipped on SQL Azure; the column reader
                // is parented to the fulltext index reader.
                var fulltextIndexReader = new FulltextIndexReader(DbObjectType.Table);

                fulltextIndexReader.SetParentName(tableReader.Name);
                context.AddReader(fulltextIndexReader);

                var fulltextColumnReader = new FulltextIndexColumnReader(DbObjectType.Table);

                fulltextColumnReader.SetParentName(fulltextIndexReader.Name);
                context.AddReader(fulltextColumnReader);
            }

            // Check constraints, default constraints and statistics hang directly under the table
            // reader, and statistics columns under the statistics reader.
            var checkReader = new CheckConstraints.CheckConstraintsFetcher(DbObjectType.Table);

            checkReader.SetParentName(tableReader.Name);
            context.AddReader(checkReader);

            var defaultReader = new DefaultConstraintReader(DbObjectType.Table);

            defaultReader.SetParentName(tableReader.Name);
            context.AddReader(defaultReader);

            var statisticsReader = new StatisticsReader(DbObjectType.Table);

            statisticsReader.SetParentName(tableReader.Name);
            context.AddReader(statisticsReader);

            var statisticsColumnReader = new StatisticsColumnsReader(DbObjectType.Table);

            statisticsColumnReader.SetParentName(statisticsReader.Name);
            context.AddReader(statisticsColumnReader);

            // Foreign keys are parented to the table reader and foreign key columns to the foreign
            // key reader.
            var fkReader = new ForeignKeyReader();

            fkReader.SetParentName(tableReader.Name);
            context.AddReader(fkReader);

            var fkColumnReader = new ForeignKeyColumnReader();

            fkColumnReader.SetParentName(fkReader.Name);
            context.AddReader(fkColumnReader);
        }

        /// <summary>
        /// Заполнение представлений
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillViewReaders(IServerReaderContext context, SchemasReader currentSchema)
        {
            // Views get the same kinds of child readers as tables, built with DbObjectType.View,
            // except that they have no check, default, filtered index or foreign key readers.
            var viewReader = new ViewMetadataLoader();

            viewReader.SetParentName(currentSchema.Name);
            context.AddReader(viewReader);

            var columnReader = new ColumnsReader(DbObjectType.View);

            columnReader.SetParentName(viewReader.Name);
            context.AddReader(columnReader);

            var statisticsReader = new StatisticsReader(DbObjectType.View);

            statisticsReader.SetParentName(viewReader.Name);
            context.AddReader(statisticsReader);

            var statisticsColumnReader = new StatisticsColumnsReader(DbObjectType.View);

            statisticsColumnReader.SetParentName(statisticsReader.Name);
            context.AddReader(statisticsColumnReader);

            // View indexes use their own reader, while the index column reader underneath is the
            // shared class built for views.
            var viewIndexReader = new ViewIndexesQuery();

            viewIndexReader.SetParentName(viewReader.Name);
            context.AddReader(viewIndexReader);

            var indexColumnReader = new IndexColumnReader(DbObjectType.View);

            indexColumnReader.SetParentName(viewIndexReader.Name);
            context.AddReader(indexColumnReader);

            // Fulltext readers for views are skipped on SQL Azure, as they are for tables.
            if (!this.SqlAzure(context))
            {
                var fulltextIndexReader = new FulltextIndexReader(DbObjectType.View);

                fulltextIndexReader.SetParentName(viewReader.Name);
                context.AddReader(fulltextIndexReader);

                var fulltextColumnReader = new FulltextIndexColumnReader(DbObjectType.View);

                fulltextColumnReader.SetParentName(fulltextIndexReader.Name);
                context.AddReader(fulltextColumnReader);
            }
        }

        /// <summary>
        /// Заполнение сертификатов
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillServerCertificateReaders(IServerReaderContext context, DbObjectReader currentDatabase)
        {
            // Certificates need a version number of at least 9000000 and a server that is not SQL
            // Azure. The parameter is typed as the base DbObjectReader, so any reader can serve as
            // the parent.
            if (this.Sql2000(context) || this.SqlAzure(context))
            {
                return;
            }

            var certificateReader = new Certificates.CertificatesFetcher();

            certificateReader.SetParentName(currentDatabase.Name);
            context.AddReader(certificateReader);
        }

        /// <summary>
        /// Заполнение функций
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillFunctionReaders(IServerReaderContext context, SchemasReader currentSchema)
        {
            // Function readers are all created and linked before any is added. Parameters,
            // columns, indexes, checks and defaults are parented to the function reader, and index
            // columns to the function index reader.
            var functionReader = new FunctionReader();
            functionReader.SetParentName(currentSchema.Name);

            var functionParamReader = new FunctionParameterReader();
            functionParamReader.SetParentName(functionReader.Name);

            // The shared column, index column, check and default readers are built with
            // TableValuedFunction, so they target table-valued functions here.
            var columnReader = new ColumnsReader(DbObjectType.TableValuedFunction);
            columnReader.SetParentName(functionReader.Name);

            var functionIndexReader = new FunctionIndexReader();
            functionIndexReader.SetParentName(functionReader.Name);

            var indexColumnReader = new IndexColumnReader(DbObjectType.TableValuedFunction);
            indexColumnReader.SetParentName(functionIndexReader.Name);

            var checkReader = new CheckConstraints.CheckConstraintsFetcher(DbObjectType.TableValuedFunction);
            checkReader.SetParentName(functionReader.Name);

            var defaultReader = new DefaultConstraintReader(DbObjectType.TableValuedFunction);
            defaultReader.SetParentName(functionReader.Name);

            context.AddReader(functionReader);
            context.AddReader(functionParamReader);
            context.AddReader(columnReader);
            context.AddReader(functionIndexReader);
            context.AddReader(indexColumnReader);
            context.AddReader(checkReader);
            context.AddReader(defaultReader);
        }

        /// <summary>
        /// Заполнение разрешений для поддерживаемых классов объектов
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillObjectTypeReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // One variable is reused for every permission reader; each instance is added to the
            // context before the variable is pointed at the next one.
            PermissionReader permissionReader;

            if (!this.SqlAzure(context))
            {
                // These nine types are checked only outside SQL Azure; on SQL Azure none of them
                // gets a permission reader, whatever the class list holds.
                DbObjectType[] objectTypes =
                {
                    DbObjectType.MessageType,
                    DbObjectType.Contract,
                    DbObjectType.Service,
                    DbObjectType.RemoteServiceBinding,
                    DbObjectType.Route,
                    DbObjectType.FulltextCatalog,
                    DbObjectType.AsymmetricKey,
                    DbObjectType.SymmetricKey,
                    DbObjectType.Certificate
                };

                // Each type is looked up through its class code. For example, with a list of [0,
                // 1, 3], MessageType maps to 15, which is absent, so no message type permission
                // reader is added.
                foreach (DbObjectType objectType in objectTypes)
                {
                    if (this.CheckSupportedClass(objectType))
                    {
                        permissionReader = new PermissionReader(objectType);
                        permissionReader.SetParentName(currentDatabase.Name);
                        context.AddReader(permissionReader);
                    }
                }
            }

            // Database permissions use code 0. Schema, principal, assembly and XML schema
            // collection permissions below use codes 3, 4, 5 and 10, and these checks run on SQL
            // Azure as well.
            if (this.CheckSupportedClass(DbObjectType.Database))
            {
                permissionReader = new DatabasePermissionReader();
                permissionReader.SetParentName(currentDatabase.Name);
                context.AddReader(permissionReader);
            }

            // Object permissions are added with no class check and for every host.
            permissionReader = new ObjectPermissionReader();
            permissionReader.SetParentName(currentDatabase.Name);
            context.AddReader(permissionReader);

            if (this.CheckSupportedClass(DbObjectType.Schema))
            {
                permissionReader = new PermissionReader(DbObjectType.Schema);
                permissionReader.SetParentName(currentDatabase.Name);
                context.AddReader(permissionReader);
            }

            if (this.CheckSupportedClass(DbObjectType.DatabasePrincipals))
            {
                permissionReader = new PermissionReader(DbObjectType.DatabasePrincipals);
                permissionReader.SetParentName(currentDatabase.Name);
                context.AddReader(permissionReader);
            }

            if (this.CheckSupportedClass(DbObjectType.Assembly))
            {
                permissionReader = new PermissionReader(DbObjectType.Assembly);
                permissionReader.SetParentName(currentDatabase.Name);
                context.AddReader(permissionReader);
            }

            // Type permissions are also added without a class check.
            permissionReader = new TypePermissionReader();
            permissionReader.SetParentName(currentDatabase.Name);
            context.AddReader(permissionReader);

            if (this.CheckSupportedClass(DbObjectType.XmlSchemaCollection))
            {
                permissionReader = new PermissionReader(DbObjectType.XmlSchemaCollection);
                permissionReader.SetParentName(currentDatabase.Name);
                context.AddReader(permissionReader);
            }
        }

        /// <summary>
        /// Заполнение процедур
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillRoutineReaders(IServerReaderContext context, SchemasReader currentSchema)
        {
            // Procedures are parented to the schema reader; parameters, bodies and dependencies
            // are parented to the procedure reader. There is no version or host gate.
            var procedureReader = new ProcedureListLoader();
            procedureReader.SetParentName(currentSchema.Name);

            var procedureParamReader = new ProcedureParametersLoader();
            procedureParamReader.SetParentName(procedureReader.Name);

            var procedureBodyReader = new ProcedureBodyLoader();
            procedureBodyReader.SetParentName(procedureReader.Name);

            var procedureDependencyReader = new ProcedureDependenciesLoader();
            procedureDependencyReader.SetParentName(procedureReader.Name);

            context.AddReader(procedureReader);
            context.AddReader(procedureParamReader);
            context.AddReader(procedureBodyReader);
            context.AddReader(procedureDependencyReader);
        }

        /// <summary>
        /// Заполнение триггеров
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillKeyReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase, SchemasReader currentSchema)
        {
            // DML triggers are parented to the schema reader and DDL triggers to the database
            // reader. Trigger orders hang under the DML reader and trigger events under the DDL
            // reader.
            var dmlTriggerReader = new DmlTriggerReader();
            dmlTriggerReader.SetParentName(currentSchema.Name);

            var triggerOrderReader = new TriggerOrdersQuery();
            triggerOrderReader.SetParentName(dmlTriggerReader.Name);

            var ddlTriggerReader = new DdlTriggerReader();
            ddlTriggerReader.SetParentName(currentDatabase.Name);

            var triggerEventReader = new TriggerEventsQuery();
            triggerEventReader.SetParentName(ddlTriggerReader.Name);

            // The readers are added in the order DML, its orders, DDL, its events, after all
            // parent names are set.
            context.AddReader(dmlTriggerReader);
            context.AddReader(triggerOrderReader);
            context.AddReader(ddlTriggerReader);
            context.AddReader(triggerEventReader);
        }

        /// <summary>
        /// Заполнение правил и умолчаний
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillServiceBrokerReaders(IServerReaderContext context, SchemasReader currentSchema)
        {
            // Rules and defaults are both parented to the schema reader and added with no version
            // or host gate.
            var ruleReader = new RulesReader();
            ruleReader.SetParentName(currentSchema.Name);

            var defaultReader = new DefaultReader();
            defaultReader.SetParentName(currentSchema.Name);

            context.AddReader(ruleReader);
            context.AddReader(defaultReader);
        }

        /// <summary>
        /// Заполнение полнотекстовых каталогов
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillSqlAzureReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // Fulltext catalogs are skipped only on SQL Azure; there is no version check.
            if (this.SqlAzure(context))
            {
                return;
            }

            var fulltextCatalogReader = new FulltextCatalogReader();

            fulltextCatalogReader.SetParentName(currentDatabase.Name);
            context.AddReader(fulltextCatalogReader);
        }

        /// <summary>
        /// Заполнение объектов SQL 2008 уровня базы данных
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillSpatialReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            if (this.SqlAzure(context))
            {
                return;
            }

            // Needs version number 10000000 or higher; the detail reader is parented to the object
            // reader.
            if (this.MinimumSql2008(context))
            {
                var objectReader = new Sql2008DatabaseObjectReader();

                objectReader.SetParentName(currentDatabase.Name);
                context.AddReader(objectReader);

                var detailReader = new Sql2008DatabaseObjectDetailReader();

                detailReader.SetParentName(objectReader.Name);
                context.AddReader(detailReader);
            }
        }

        /// <summary>
        /// Заполнение функций и схем секционирования
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillProcedureReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // Partition readers are skipped on SQL Azure and below version number 9000000. Ranges
            // hang under the partition function reader and filegroups under the partition scheme
            // reader.
            if (this.SqlAzure(context) || this.Sql2000(context))
            {
                return;
            }

            var partitionFunctionReader = new PartitionFunctionsReader();

            partitionFunctionReader.SetParentName(currentDatabase.Name);
            context.AddReader(partitionFunctionReader);

            var rangeReader = new PartitionFunctionRangesReader();

            rangeReader.SetParentName(partitionFunctionReader.Name);
            context.AddReader(rangeReader);

            var partitionSchemeReader = new PartitionSchemesReader();

            partitionSchemeReader.SetParentName(currentDatabase.Name);
            context.AddReader(partitionSchemeReader);

            var filegroupReader = new PartitionSchemeFilegroupsReader();

            filegroupReader.SetParentName(partitionSchemeReader.Name);
            context.AddReader(filegroupReader);
        }

        /// <summary>
        /// Заполнение симметричных и асимметричных ключей
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FillEncryptionKeyReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase)
        {
            // Key readers are skipped on SQL Azure and below version number 9000000.
            if (this.SqlAzure(context) || this.Sql2000(context))
            {
                return;
            }

            var skReader = new SymmetricKeysQuery();
            skReader.SetParentName(currentDatabase.Name);

            // The mechanism reader is parented to the symmetric key reader, while the asymmetric
            // key reader is parented to the database reader.
            var skEncryptionReader = new SymmetricKeyMechanismReader();
            skEncryptionReader.SetParentName(skReader.Name);

            var akReader = new AsymmetricKeys.AsymmetricKeysFetcher();
            akReader.SetParentName(currentDatabase.Name);

            // The asymmetric key reader is added between the symmetric key reader and its
            // mechanism reader, so the order of registration differs from the order of creation.
            context.AddReader(skReader);
            context.AddReader(akReader);
            context.AddReader(skEncryptionReader);
        }

        /// <summary>
        /// Заполнение коллекций XML-схем
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillDefaultReaders(IServerReaderContext context, SchemasReader currentSchema)
        {
            if (this.Sql2000(context) || this.SqlAzure(context))
            {
                return;
            }

            // XML schema collections are parented to the schema reader.
            var xmlSchemaCollectionReader = new XmlSchemaCollectionLoader();

            xmlSchemaCollectionReader.SetParentName(currentSchema.Name);
            context.AddReader(xmlSchemaCollectionReader);
        }

        /// <summary>
        /// Заполнение соответствия пользователей и логинов
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="usersReader">Читатель пользователей</param>
        /// <param name="rolesReader">Читатель ролей</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillLoginMappingReaders(IServerReaderContext context, UsersQuery usersReader, RolesReader rolesReader)
        {
            if (this.SqlAzure(context))
            {
                return;
            }

            // The mapping reader is added only outside SQL Azure. SetParentName is called with the
            // users reader's name and then with the roles reader's name before the reader is
            // registered.
            var mappingReader = new UserLoginMappingReader();

            mappingReader.SetParentName(usersReader.Name);
            mappingReader.SetParentName(rolesReader.Name);
            context.AddReader(mappingReader);
        }

        /// <summary>
        /// Заполнение расширенных свойств для поддерживаемых классов
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <param name="currentDatabase">Текущая база данных</param>
        /// <param name="currentSchema">Текущая схема</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FillExtendedPropertyReaders(IServerReaderContext context, SqlServerDatabaseReader currentDatabase, SchemasReader currentSchema)
        {
            // Extended property readers need version number 9000000 or higher and a server that is
            // not SQL Azure. Below that nothing in this method runs, even if the class list is
            // null.
            if (this.Sql2000(context) || this.SqlAzure(context))
            {
                return;
            }

            // An integer literal selects the int overload, because int is an exact match even
            // though a constant 0 also converts to any enum. These codes are therefore looked up
            // in the extended property list, not the permission list.
            if (this.CheckSupportedClass(0))
            {
                var databasePropertiesReader = new DatabaseExtendedPropertiesQuery();
                databasePropertiesReader.SetParentName(currentDatabase.Name);
                context.AddReader(databasePropertiesReader);
            }

            // One code gates four readers: the DDL trigger properties reader is parented to the
            // database reader, while the object, column and constraint properties readers are
            // parented to the schema reader.
            if (this.CheckSupportedClass(1))
            {
                var ddlTriggerPropertiesReader = new DdlTriggerExtendedPropertyReader();
                ddlTriggerPropertiesReader.SetParentName(currentDatabase.Name);
                context.AddReader(ddlTriggerPropertiesReader);

                var objectPropertiesReader = new ObjectExtendedPropertiesReader();
                objectPropertiesReader.SetParentName(currentSchema.Name);
                context.AddReader(objectPropertiesReader);

                var columnPropertiesReader = new ColumnExtendedPropertiesReader();
                columnPropertiesReader.SetParentName(currentSchema.Name);
                context.AddReader(columnPropertiesReader);

                var constraintPropertiesReader = new ConstraintExtendedPropertiesReader();
                constraintPropertiesReader.SetParentName(currentSchema.Name);
                context.AddReader(constraintPropertiesReader);
            }

            // The schema properties reader is added only when code 3 is in the extended property
            // list, or when that list is null.
            if (this.CheckSupportedClass(3))
            {
                var schemaPropertiesReader = new SchemaExtendedPropertiesReader();
                schemaPropertiesReader.SetParentName(currentSchema.Name);
                context.AddReader(schemaPropertiesReader);
            }

            // Needs version number 10000000 or higher as well as the code. A new
            // TableTypeColumnLister is created here only to supply a parent name, and only the
            // properties reader is added to the context.
            if (this.MinimumSql2008(context) && this.CheckSupportedClass(8))
            {
                var tableTypeColumnPropertiesReader = new TableTypeColumnExtPropReader();
                var tableTypeColumnReader = new TableTypeColumnLister();
                tableTypeColumnPropertiesReader.SetParentName(tableTypeColumnReader.Name);
                context.AddReader(tableTypeColumnPropertiesReader);
            }

            // Index properties are parented to the schema reader and gated by code 7.
            if (this.CheckSupportedClass(7))
            {
                var indexPropertiesReader = new IndexExtendedPropertyReader();
                indexPropertiesReader.SetParentName(currentSchema.Name);
                context.AddReader(indexPropertiesReader);
            }

            // Parameter properties are parented to the schema reader and gated by code 2.
            if (this.CheckSupportedClass(2))
            {
                var parameterPropertiesReader = new ParameterExtendedPropertiesReader();
                parameterPropertiesReader.SetParentName(currentSchema.Name);
                context.AddReader(parameterPropertiesReader);
            }

            // Partition function and partition scheme properties are parented to the database
            // reader and gated by codes 21 and 20.
            if (this.CheckSupportedClass(21))
            {
                var partitionFunctionPropertiesReader = new PartitionFunctionExtendedPropertiesReader();
                partitionFunctionPropertiesReader.SetParentName(currentDatabase.Name);
                context.AddReader(partitionFunctionPropertiesReader);
            }

            if (this.CheckSupportedClass(20))
            {
                var partitionSchemePropertiesReader = new PartitionSchemeExtendedPropertiesReader();
                partitionSchemePropertiesReader.SetParentName(currentDatabase.Name);
                context.AddReader(partitionSchemePropertiesReader);
            }

            // XML schema collection properties are parented to the schema reader and gated by code
            // 10.
            if (this.CheckSupportedClass(10))
            {
                var xmlSchemaPropertiesReader = new XmlSchemaCollectionPropertyLoader();
                xmlSchemaPropertiesReader.SetParentName(currentSchema.Name);
                context.AddReader(xmlSchemaPropertiesReader);
            }

            // Certificate, asymmetric key and symmetric key properties use codes 25, 26 and 24,
            // which match the codes the permission mapping gives those types. All three are
            // parented to the database reader.
            if (this.CheckSupportedClass(25))
            {
                var certificatePropertiesReader = new CertificateExtendedProperties.CertificateExtendedPropertiesQuery();
                certificatePropertiesReader.SetParentName(currentDatabase.Name);
                context.AddReader(certificatePropertiesReader);
            }

            if (this.CheckSupportedClass(26))
            {
                var asymmetricKeyPropertiesReader = new AsymmetricKeyPropertiesQuery();
                asymmetricKeyPropertiesReader.SetParentName(currentDatabase.Name);
                context.AddReader(asymmetricKeyPropertiesReader);
            }

            if (this.CheckSupportedClass(24))
            {
                var symmetricKeyPropertiesReader = new SymmetricKeyPropertiesQuery();
                symmetricKeyPropertiesReader.SetParentName(currentDatabase.Name);
                context.AddReader(symmetricKeyPropertiesReader);
            }

            if (this.CheckSupportedClass(5))
            {
                // Assembly properties are gated by code 5 and parented to the database reader.
                var assemblyPropertiesReader = new AssemblyExtendedProperties.AssemblyExtendedPropertiesQuery();
                assemblyPropertiesReader.SetParentName(currentDatabase.Name);
                context.AddReader(assemblyPropertiesReader);
            }
        }

        /// <summary>
        /// Определяет, является ли сервер SQL Azure
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <returns>Истина если сервер SQL Azure</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool SqlAzure(IServerReaderContext context)
        {
            // Reads the IsSqlAzure property from the server information with an empty argument
            // array and unboxes the result to bool. Many fill methods call this again rather than
            // caching the result.
            return (bool)context.ServerInfo.GetProperty("IsSqlAzure", new object[0]);
        }

        /// <summary>
        /// Определяет, является ли сервер SQL2000
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <returns>Истина если поддерживается SQL 2000</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Sql2000(IServerReaderContext context)
        {
            // The complement of Sql2005AndUp: 8990000 counts as below 9000000 and returns true,
            // while exactly 9000000 returns false.
            return context.ServerInfo.ServerVersionNumber < 9000000;
        }

        /// <summary>
        /// Определяет, поддерживается ли SQL 2005 и выше
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <returns>Истина если поддерживается SQL 2005 и выше</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool Sql2005AndUp(IServerReaderContext context)
        {
            // True for any version number of 9000000 or more, so it is also true for every number
            // that passes the 2008 and 2012 checks below.
            return context.ServerInfo.ServerVersionNumber >= 9000000;
        }

        /// <summary>
        /// Определяет, поддерживается ли SQL 2008 и выше
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <returns>Истина если поддерживается SQL 2008 и выше</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MinimumSql2008(IServerReaderContext context)
        {
            // For example, 10500000 passes this check but fails MinimumSql2012, so the 2008-only
            // readers are added while sequences and search property lists are not.
            return context.ServerInfo.ServerVersionNumber >= 10000000;
        }

        /// <summary>
        /// Определяет, поддерживается ли SQL 2012 и выше
        /// </summary>
        /// <param name="context">Контекст генерации</param>
        /// <returns>Истина если поддерживается SQL 2012 и выше</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool MinimumSql2012(IServerReaderContext context)
        {
            // For example, 11000000 and any higher number pass, and 10999999 fails.
            return context.ServerInfo.ServerVersionNumber >= 11000000;
        }

        /// <summary>
        /// Проверка поддержки каждого объекта
        /// </summary>
        /// <param name="objectType">Тип объекта</param>
        /// <returns>Истина если поддерживается класс</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckSupportedClass(DbObjectType objectType)
        {
            // The null check comes before the type mapping, so before PrepareReaders has filled
            // the list, every type returns true, including types that would otherwise throw.
            if (this.supportedPermissionClasses == null)
            {
                return true;
            }

            // The codes below are the values of the class column in sys.database_permissions,
            // which is the list PrepareReaders loads into supportedPermissionClasses. Each type maps
            // to exactly one code, and 1 is the object-or-column class.
            int permissionClass = 1;

            // Each branch sets the code for one type. The initial value of 1 is replaced in every
            // branch, and any other type throws.
            if (objectType == DbObjectType.Database)
            {
                permissionClass = 0;
            }
            else if (objectType == DbObjectType.Schema)
            {
                permissionClass = 3;
            }
            else if (objectType == DbObjectType.DatabasePrincipals)
            {
                permissionClass = 4;
            }
            else if (objectType == DbObjectType.Assembly)
            {
                permissionClass = 5;
            }
            else if (objectType == DbObjectType.AllDataTypes)
            {
                permissionClass = 6;
            }
            else if (objectType == DbObjectType.XmlSchemaCollection)
            {
                permissionClass = 10;
            }
            else if (objectType == DbObjectType.MessageType)
            {
                permissionClass = 15;
            }
            else if (objectType == DbObjectType.Contract)
            {
                permissionClass = 16;
            }
            else if (objectType == DbObjectType.Service)
            {
                permissionClass = 17;
            }
            else if (objectType == DbObjectType.RemoteServiceBinding)
            {
                permissionClass = 18;
            }
            else if (objectType == DbObjectType.Route)
            {
                permissionClass = 19;
            }
            else if (objectType == DbObjectType.FulltextCatalog)
            {
                permissionClass = 23;
            }
            else if (objectType == DbObjectType.SymmetricKey)
            {
                permissionClass = 24;
            }
            else if (objectType == DbObjectType.Certificate)
            {
                permissionClass = 25;
            }
            else if (objectType == DbObjectType.AsymmetricKey)
            {
                permissionClass = 26;
            }
            else if (objectType == DbObjectType.Server)
            {
                permissionClass = 100;
            }
            else if (objectType == DbObjectType.ServerPrincipals)
            {
                permissionClass = 101;
            }
            else if (objectType == DbObjectType.Endpoint)
            {
                permissionClass = 105;
            }
            else
            {
                // Reached for any type not listed above, such as a table, but only once the
                // permission list is loaded. All the calls in this provider pass listed types.
                throw new ArgumentException("Unknown object type " + objectType.ToString());
            }

            // A linear search of the distinct codes loaded by PrepareReaders. For example, Schema
            // maps to 3, so it passes only if a row with class 3 exists in
            // sys.database_permissions.
            return this.supportedPermissionClasses.Contains(permissionClass);
        }

        /// <summary>
        /// Проверяет, поддерживается ли расширенное свойство
        /// </summary>
        /// <param name="codeClass">Код свойства</param>
        /// <returns>Истина, если расширенные свойства поддерживаются</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CheckSupportedClass(int codeClass)
        {
            // A null list means PrepareReaders has not loaded extended property classes, and every
            // code is treated as supported.
            if (this.supportedExtendedPropertyClasses == null)
            {
                return true;
            }

            // The code is matched directly with no mapping; for example, with a list of [0, 1],
            // CheckSupportedClass(3) returns false and the schema properties reader is not added.
            return this.supportedExtendedPropertyClasses.Contains(codeClass);
        }
    }
}
