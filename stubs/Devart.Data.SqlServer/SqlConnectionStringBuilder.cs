// Stands in for the SQL Server data provider's connection string builder (Devart.Data.SqlServer).
using System.Data.Common;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// Reads and writes the keys of a SQL Server connection string.
    /// </summary>
    public class SqlConnectionStringBuilder : DbConnectionStringBuilder
    {
        public SqlConnectionStringBuilder()
        {
        }

        public SqlConnectionStringBuilder(string connectionString)
        {
            ConnectionString = connectionString ?? string.Empty;
        }

        public string DataSource
        {
            get { return Get("Data Source"); }
            set { Set("Data Source", value); }
        }

        public string InitialCatalog
        {
            get { return Get("Initial Catalog"); }
            set { Set("Initial Catalog", value); }
        }

        public string UserID
        {
            get { return Get("User ID"); }
            set { Set("User ID", value); }
        }

        public string Password
        {
            get { return Get("Password"); }
            set { Set("Password", value); }
        }

        /// <summary>
        /// True for "true", "yes" and "sspi", as SQL Server clients read the key.
        /// </summary>
        public bool IntegratedSecurity
        {
            get
            {
                string value = Get("Integrated Security").Trim().ToLowerInvariant();
                return value == "true" || value == "yes" || value == "sspi";
            }
            set { Set("Integrated Security", value ? "True" : "False"); }
        }

        private string Get(string key)
        {
            object value;
            return TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
        }

        private void Set(string key, string value)
        {
            Remove(key);
            if (!string.IsNullOrEmpty(value))
            {
                this[key] = value;
            }
        }
    }
}
