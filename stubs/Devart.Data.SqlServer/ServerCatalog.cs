// Stands in for a SQL Server instance behind the data provider (Devart.Data.SqlServer): the
// "server" is a folder holding server.sql (server rows) and one <database>.sql per database
// (that database's catalog rows), loaded into an in-memory SQLite database whose tables are the
// catalog views.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace Devart.Data.SqlServer
{
    /// <summary>
    /// One open session on a server folder: the server rows and the current database's catalog
    /// rows in SQLite, with lookups for the T-SQL functions and the type of each catalog column.
    /// </summary>
    internal sealed class ServerCatalog : IDisposable
    {
        /// <summary>
        /// The environment variable naming the folder that holds one folder per server.
        /// </summary>
        internal const string RootSetting = "DOCUMENTER_SQLSERVER_ROOT";

        internal static readonly string[] Schemas = { "sys", "INFORMATION_SCHEMA", "msdb", "server" };

        // Rows given for a view that SQL Server derives from a base view (sys.tables from
        // sys.objects, ...) are copied into the base view after the scripts run, so each object
        // is written once, in its most specific view.
        private static readonly string[,] Derived =
        {
            { "objects", "tables" }, { "objects", "views" }, { "objects", "procedures" },
            { "objects", "key_constraints" }, { "objects", "check_constraints" },
            { "objects", "default_constraints" }, { "objects", "foreign_keys" },
            { "objects", "sequences" }, { "objects", "synonyms" }, { "objects", "service_queues" },
            { "types", "table_types" }, { "types", "assembly_types" },
            { "data_spaces", "filegroups" }, { "data_spaces", "partition_schemes" },
            { "server_principals", "sql_logins" },
            { "indexes", "xml_indexes" }, { "indexes", "spatial_indexes" },
            { "columns", "computed_columns" }, { "columns", "identity_columns" },
        };

        // DML triggers are objects in the schema of their table; DDL triggers are not objects.
        private const string TriggerObjects = @"INSERT INTO sys.objects (name, object_id, principal_id, schema_id, parent_object_id, type, type_desc, create_date, modify_date, is_ms_shipped)
SELECT t.name, t.object_id, NULL, p.schema_id, t.parent_id, t.type, t.type_desc, t.create_date, t.modify_date, t.is_ms_shipped
FROM sys.triggers t JOIN sys.objects p ON p.object_id = t.parent_id WHERE t.parent_class = 1";

        [ThreadStatic]
        private static ServerCatalog current;

        private readonly Dictionary<string, string> columnTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> namedTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private ServerCatalog(string folder)
        {
            Folder = folder;
        }

        /// <summary>
        /// The catalog the running command works on; the T-SQL functions answer from it.
        /// </summary>
        internal static ServerCatalog Current
        {
            get { return current; }
            set { current = value; }
        }

        internal string Folder { get; private set; }

        internal string Database { get; private set; }

        internal SqliteConnection Sqlite { get; private set; }

        /// <summary>
        /// Connects as the connection string says: finds the server folder, checks the login
        /// against the server's rows and opens the database (the login's default one when none
        /// is named).
        /// </summary>
        internal static ServerCatalog Open(SqlConnectionStringBuilder builder)
        {
            string server = builder.DataSource.Trim();
            // The dedicated administrator connection (ADMIN:server) reaches the same server.
            if (server.StartsWith("ADMIN:", StringComparison.OrdinalIgnoreCase))
            {
                server = server.Substring("ADMIN:".Length).Trim();
            }
            string folder = server.Length == 0 ? null : Path.Combine(Root, server);
            if (folder == null || !Directory.Exists(folder))
            {
                throw new SqlException(53, string.Format("A network-related or instance-specific error occurred while establishing a connection to SQL Server. The server was not found or was not accessible. (server '{0}': no folder {1})", server, folder));
            }

            string login = builder.IntegratedSecurity ? Environment.UserDomainName + "\\" + Environment.UserName : builder.UserID;
            ServerCatalog catalog = new ServerCatalog(folder);
            catalog.Load(null);
            try
            {
                if (!builder.IntegratedSecurity)
                {
                    catalog.CheckLogin(builder.UserID, builder.Password);
                }
                string database = builder.InitialCatalog;
                if (database.Length == 0)
                {
                    database = catalog.Scalar("SELECT default_database_name FROM sys.server_principals WHERE name = @p0", login) as string ?? "master";
                }
                catalog.Load(database);
                return catalog;
            }
            catch
            {
                catalog.Dispose();
                throw;
            }
        }

        private static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable(RootSetting);
                if (string.IsNullOrEmpty(root))
                {
                    root = Path.Combine(Path.GetDirectoryName(typeof(ServerCatalog).Assembly.Location), "SampleServers");
                }
                return root;
            }
        }

        /// <summary>
        /// Makes the named database current: a new SQLite database with the catalog tables, the
        /// server's rows and the database's rows. A null name loads the server rows only.
        /// </summary>
        internal void Load(string database)
        {
            if (database != null)
            {
                object state = Scalar("SELECT state FROM sys.databases WHERE name = @p0", database);
                if (state == null)
                {
                    throw new SqlException(4060, string.Format("Cannot open database \"{0}\" requested by the login. The login failed.", database));
                }
                if (Convert.ToInt32(state) != 0)
                {
                    throw new SqlException(942, string.Format("Database '{0}' cannot be opened because it is offline.", database));
                }
                database = (string)Scalar("SELECT name FROM sys.databases WHERE name = @p0", database);
            }

            SqliteConnection sqlite = new SqliteConnection("Data Source=:memory:");
            TSqlFunctions.Register();
            sqlite.Open();
            try
            {
                foreach (string schema in Schemas)
                {
                    Execute(sqlite, "ATTACH DATABASE ':memory:' AS " + schema, null);
                }
                Execute(sqlite, CatalogScript(), "Catalog.sql");
                RunScript(sqlite, "server");
                if (database != null)
                {
                    RunScript(sqlite, database);
                }
                for (int i = 0; i < Derived.GetLength(0); i++)
                {
                    Derive(sqlite, Derived[i, 0], Derived[i, 1]);
                }
                Execute(sqlite, TriggerObjects, null);
            }
            catch
            {
                sqlite.Dispose();
                throw;
            }

            if (Sqlite != null)
            {
                Sqlite.Dispose();
            }
            Sqlite = sqlite;
            Database = database;
            if (columnTypes.Count == 0)
            {
                ReadColumnTypes();
            }
        }

        /// <summary>
        /// The declared type of a catalog column ("sys.objects", "type" gives "char(2)"), or null.
        /// </summary>
        internal string ColumnType(string table, string column)
        {
            string type;
            return columnTypes.TryGetValue(table + "." + column, out type) ? type : null;
        }

        /// <summary>
        /// The type of the catalog columns of this name, when every view that has one agrees.
        /// </summary>
        internal string NamedType(string column)
        {
            string type;
            return namedTypes.TryGetValue(column, out type) ? type : null;
        }

        /// <summary>
        /// Runs a lookup on the catalog; the arguments are bound as @p0, @p1, ... Null when no row.
        /// </summary>
        internal object Scalar(string sql, params object[] args)
        {
            using (SqliteCommand command = Command(sql, args))
            {
                object value = command.ExecuteScalar();
                return value is DBNull ? null : value;
            }
        }

        internal SqliteCommand Command(string sql, object[] args)
        {
            SqliteCommand command = Sqlite.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < args.Length; i++)
            {
                command.Parameters.Add(new SqliteParameter("@p" + i, args[i] ?? DBNull.Value));
            }
            return command;
        }

        public void Dispose()
        {
            if (Sqlite != null)
            {
                Sqlite.Dispose();
                Sqlite = null;
            }
        }

        /// <summary>
        /// Refuses a SQL login that the server's rows lack, that is disabled, or whose password
        /// does not give the stored hash (SQL Server's form: a version word, a 4-byte salt, then
        /// SHA-512 of the UTF-16 password followed by the salt).
        /// </summary>
        private void CheckLogin(string user, string password)
        {
            bool accepted = false;
            using (SqliteCommand command = Command("SELECT password_hash, is_disabled FROM sys.sql_logins WHERE name = @p0", new object[] { user }))
            using (SqliteDataReader reader = command.ExecuteReader())
            {
                if (reader.Read() && !Convert.ToBoolean(reader.GetValue(1)))
                {
                    byte[] hash = reader.GetValue(0) as byte[];
                    accepted = hash != null && hash.Length > 6 && HashMatches(hash, password ?? string.Empty);
                }
            }
            if (!accepted)
            {
                throw new SqlException(18456, string.Format("Login failed for user '{0}'.", user));
            }
        }

        private static bool HashMatches(byte[] hash, string password)
        {
            byte[] salt = hash.Skip(2).Take(4).ToArray();
            byte[] input = Encoding.Unicode.GetBytes(password).Concat(salt).ToArray();
            using (SHA512 algorithm = SHA512.Create())
            {
                return algorithm.ComputeHash(input).SequenceEqual(hash.Skip(6));
            }
        }

        private void RunScript(SqliteConnection sqlite, string name)
        {
            string file = Directory.GetFiles(Folder, "*.sql")
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
            if (file != null)
            {
                Execute(sqlite, File.ReadAllText(file), file);
            }
        }

        private static void Execute(SqliteConnection sqlite, string sql, string source)
        {
            using (SqliteCommand command = sqlite.CreateCommand())
            {
                command.CommandText = sql;
                try
                {
                    command.ExecuteNonQuery();
                }
                catch (SqliteException e)
                {
                    if (source == null)
                    {
                        throw;
                    }
                    throw new SqlException(0, source + ": " + e.Message);
                }
            }
        }

        private static void Derive(SqliteConnection sqlite, string baseView, string view)
        {
            List<string> columns = TableColumns(sqlite, view).Keys.Intersect(TableColumns(sqlite, baseView).Keys, StringComparer.OrdinalIgnoreCase).ToList();
            string list = string.Join(", ", columns);
            Execute(sqlite, string.Format("INSERT INTO sys.{0} ({2}) SELECT {2} FROM sys.{1}", baseView, view, list), null);
        }

        private static Dictionary<string, string> TableColumns(SqliteConnection sqlite, string table)
        {
            Dictionary<string, string> columns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string schema = table.Contains(".") ? table.Substring(0, table.IndexOf('.')) : "sys";
            using (SqliteCommand command = sqlite.CreateCommand())
            {
                command.CommandText = string.Format("PRAGMA {0}.table_info({1})", schema, table.Substring(table.IndexOf('.') + 1));
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        columns[reader.GetString(1)] = reader.GetString(2);
                    }
                }
            }
            return columns;
        }

        private void ReadColumnTypes()
        {
            Dictionary<string, string> seen = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string schema in Schemas)
            {
                List<string> tables = new List<string>();
                using (SqliteCommand command = Sqlite.CreateCommand())
                {
                    command.CommandText = string.Format("SELECT name FROM {0}.sqlite_master WHERE type = 'table'", schema);
                    using (SqliteDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            tables.Add(schema + "." + reader.GetString(0));
                        }
                    }
                }
                foreach (string table in tables)
                {
                    foreach (KeyValuePair<string, string> column in TableColumns(Sqlite, table))
                    {
                        columnTypes[table + "." + column.Key] = column.Value;
                        string other;
                        if (!seen.TryGetValue(column.Key, out other))
                        {
                            seen[column.Key] = column.Value;
                            namedTypes[column.Key] = column.Value;
                        }
                        else if (!string.Equals(other, column.Value, StringComparison.OrdinalIgnoreCase))
                        {
                            namedTypes.Remove(column.Key);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Catalog.sql with what every catalog column has in SQL Server: text compares without
        /// regard to case (the default collation) and bit columns are 0 unless a row says 1.
        /// </summary>
        private static string CatalogScript()
        {
            using (Stream stream = typeof(ServerCatalog).Assembly.GetManifestResourceStream("Devart.Data.SqlServer.Catalog.sql"))
            using (StreamReader reader = new StreamReader(stream))
            {
                string script = reader.ReadToEnd().Replace("(max)", string.Empty);
                script = Regex.Replace(script, @"\b(sysname|n?varchar(\(\d+\))?|n?char\(\d+\))", "$1 COLLATE NOCASE", RegexOptions.IgnoreCase);
                return Regex.Replace(script, @"\bbit\b(?!\s+DEFAULT)", "bit DEFAULT 0", RegexOptions.IgnoreCase);
            }
        }
    }
}
