// Stands in for the SQL Server data provider's connection string builder (Devart.Data.SqlServer).
using System;
using System.Data.Common;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// Reads and writes the keys of a SQL Server connection string; each property accepts the
    /// usual synonyms of its key (Server for Data Source, Database for Initial Catalog, ...).
    /// </summary>
    public class SqlConnectionStringBuilder : DbConnectionStringBuilder
    {
        private static readonly string[][] Synonyms =
        {
            new[] { "Data Source", "Server", "Address", "Addr", "Network Address", "Host" },
            new[] { "Initial Catalog", "Database" },
            new[] { "User ID", "User Id", "UID", "User" },
            new[] { "Password", "PWD" },
            new[] { "Integrated Security", "Trusted_Connection" },
        };

        public SqlConnectionStringBuilder()
        {
        }

        public SqlConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString ?? string.Empty;
        }

        public string DataSource
        {
            get { return Get(0); }
            set { Set(0, value); }
        }

        public string InitialCatalog
        {
            get { return Get(1); }
            set { Set(1, value); }
        }

        public string UserID
        {
            get { return Get(2); }
            set { Set(2, value); }
        }

        public string Password
        {
            get { return Get(3); }
            set { Set(3, value); }
        }

        /// <summary>
        /// True for "true", "yes" and "sspi", as SQL Server clients read the key.
        /// </summary>
        public bool IntegratedSecurity
        {
            get
            {
                string value = Get(4).Trim().ToLowerInvariant();
                return value == "true" || value == "yes" || value == "sspi";
            }
            set { Set(4, value ? "True" : "False"); }
        }

        private string Get(int key)
        {
            foreach (string name in Synonyms[key])
            {
                object value;
                if (TryGetValue(name, out value) && value != null)
                {
                    return value.ToString();
                }
            }
            return string.Empty;
        }

        private void Set(int key, string value)
        {
            foreach (string name in Synonyms[key])
            {
                Remove(name);
            }
            if (!string.IsNullOrEmpty(value))
            {
                this[Synonyms[key][0]] = value;
            }
        }
    }
}
