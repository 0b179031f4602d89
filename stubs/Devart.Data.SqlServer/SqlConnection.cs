// Stands in for the SQL Server data provider's connection (Devart.Data.SqlServer). No SQL
// Server runs here: the data source names a folder under the root that the environment variable
// DOCUMENTER_SQLSERVER_ROOT gives (else the SampleServers folder beside this assembly), and
// that folder's scripts are the server (see ServerCatalog).
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// A connection to a server folder and one of its databases. Opening fails with a
    /// SqlException as a server would refuse: unknown server (53), failed login (18456),
    /// unknown database (4060).
    /// </summary>
    public class SqlConnection : DbConnection
    {
        private string connectionString = string.Empty;
        private ServerCatalog catalog;

        public SqlConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                if (catalog != null)
                {
                    throw new InvalidOperationException("Not allowed to change the 'ConnectionString' property. The connection's current state is open.");
                }
                connectionString = value ?? string.Empty;
            }
        }

        public string Password
        {
            get { return Builder.Password; }
        }

        public override string Database
        {
            get { return catalog != null ? catalog.Database : Builder.InitialCatalog; }
        }

        public override string DataSource
        {
            get { return Builder.DataSource; }
        }

        public override string ServerVersion
        {
            get
            {
                if (catalog == null)
                {
                    throw new InvalidOperationException("Invalid operation. The connection is closed.");
                }
                return Convert.ToString(catalog.Scalar("SELECT value FROM server.properties WHERE name = 'ProductVersion'"));
            }
        }

        public override ConnectionState State
        {
            get { return catalog == null ? ConnectionState.Closed : ConnectionState.Open; }
        }

        internal ServerCatalog Catalog
        {
            get { return catalog; }
        }

        private SqlConnectionStringBuilder Builder
        {
            get { return new SqlConnectionStringBuilder(connectionString); }
        }

        public override void Open()
        {
            if (catalog != null)
            {
                throw new InvalidOperationException("The connection was not closed. The connection's current state is open.");
            }
            catalog = ServerCatalog.Open(Builder);
            OnStateChange(new StateChangeEventArgs(ConnectionState.Closed, ConnectionState.Open));
        }

        public override void Close()
        {
            if (catalog != null)
            {
                catalog.Dispose();
                catalog = null;
                OnStateChange(new StateChangeEventArgs(ConnectionState.Open, ConnectionState.Closed));
            }
        }

        public override void ChangeDatabase(string databaseName)
        {
            if (catalog == null)
            {
                throw new InvalidOperationException("Invalid operation. The connection is closed.");
            }
            catalog.Load(databaseName);
        }

        protected override DbCommand CreateDbCommand()
        {
            return new SqlCommand { Connection = this };
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            throw new NotSupportedException("The stand-in server does not run transactions.");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
            base.Dispose(disposing);
        }
    }
}
