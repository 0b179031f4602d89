using System;
using System.Data;
using System.IO;
using Devart.Data.SqlServer;
using Devart.SytaTor.Documenter.SqlServer;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// The SQL Server provider stand-in on a server folder the tests write: the documenter's own
    /// queries, T-SQL functions and procedures answered from the rows, refused connections.
    /// </summary>
    [Collection("SQL Server root")]
    public class SqlServerProviderTests : IDisposable
    {
        private const string Setting = "DOCUMENTER_SQLSERVER_ROOT";

        // The login reader has password Books.2024: SQL Server's hash form, 0x0200, a 4-byte
        // salt, then SHA-512 of the UTF-16 password and the salt.
        private const string ServerScript = @"
INSERT INTO sys.databases (name, database_id, collation_name) VALUES ('master', 1, 'Latin1_General_CI_AS'), ('Books', 5, 'Latin1_General_CI_AS'), ('Empty', 6, 'Latin1_General_CI_AS');
INSERT INTO sys.sql_logins (name, principal_id, sid, default_database_name, password_hash) VALUES ('reader', 300, X'AB01', 'Books',
  X'020011223344BC360CF6C3B4D3A99C3139BE6E5135645A1B7A3268D15D52164F37055AE50CA25B9FFBFA2C381A74D52AC3247A75F6354B60237488A6CD01F4F632B2989F24CF');
INSERT INTO server.registry (rootkey, key, value_name, data) VALUES ('HKEY_LOCAL_MACHINE', 'SOFTWARE\Test', 'Root', 'C:\Data');";

        private const string BooksScript = @"
INSERT INTO sys.schemas (name, schema_id, principal_id) VALUES ('dbo', 1, 1);
INSERT INTO sys.types (name, system_type_id, user_type_id, schema_id) VALUES ('int', 56, 56, 4), ('nvarchar', 231, 231, 4);
INSERT INTO sys.tables (name, object_id, schema_id, create_date, modify_date) VALUES ('Titles', 10, 1, '2024-05-01 12:00:00.000', '2024-05-02 08:30:00.000');
INSERT INTO sys.columns (object_id, name, column_id, system_type_id, user_type_id, max_length) VALUES (10, 'TitleID', 1, 56, 56, 4), (10, 'Name', 2, 231, 231, 200);
INSERT INTO sys.views (name, object_id, schema_id, create_date, modify_date) VALUES ('vTitles', 20, 1, '2024-05-03 09:15:00.000', '2024-05-03 09:15:00.000');
INSERT INTO sys.sql_modules (object_id, definition, uses_ansi_nulls, uses_quoted_identifier) VALUES (20, 'CREATE VIEW dbo.vTitles AS SELECT Name FROM dbo.Titles', 0, 1);";

        private readonly string root = Path.Combine(Path.GetTempPath(), "sqlserver-tests-" + Guid.NewGuid().ToString("N"));
        private readonly string previousRoot = Environment.GetEnvironmentVariable(Setting);

        public SqlServerProviderTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "TEST"));
            File.WriteAllText(Path.Combine(root, "TEST", "server.sql"), ServerScript);
            File.WriteAllText(Path.Combine(root, "TEST", "Books.sql"), BooksScript);
            Environment.SetEnvironmentVariable(Setting, root);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable(Setting, previousRoot);
            Directory.Delete(root, true);
        }

        [Fact]
        public void ViewQueryReturnsTheViewWithTypedValuesFromItsRows()
        {
            using (SqlConnection connection = Open("Data Source=TEST;Initial Catalog=Books;Integrated Security=True"))
            using (IDataReader reader = Execute(connection, Queries.Views2005))
            {
                Assert.True(reader.Read());
                Assert.Equal("vTitles", reader["view_name"]);
                Assert.Equal("dbo", reader["schema_name"]);
                Assert.Equal(new DateTime(2024, 5, 3, 9, 15, 0), reader["create_date"]);
                Assert.Equal("CREATE VIEW dbo.vTitles AS SELECT Name FROM dbo.Titles", reader["view_definition"]);
                Assert.Equal(true, reader["uses_quoted_identifier"]);
                Assert.Equal(false, reader["uses_ansi_nulls"]);
                Assert.Equal(0, reader["is_encrypted"]);
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void FunctionsAndProceduresAnswerFromTheServerAndCatalogRows()
        {
            const string batch = @"SELECT TOP 1 QUOTENAME(SCHEMA_NAME(o.schema_id)) + N'.' + o.name AS name, TYPE_NAME(c.user_type_id) AS type_name,
  ISNULL(c.max_length, 0) AS max_length, DB_NAME() AS db
FROM sys.objects AS o WITH(NOLOCK) JOIN sys.columns c WITH (NOLOCK) ON c.object_id = o.object_id
WHERE o.type = 'U' ORDER BY c.column_id DESC;
DECLARE @root nvarchar(128)
EXECUTE [master].[dbo].[xp_instance_regread] @rootkey = N'HKEY_LOCAL_MACHINE', @key = N'SOFTWARE\Test', @value_name = N'Root', @value = @root OUTPUT;
SELECT @root;";
            using (SqlConnection connection = Open("Server=TEST;Database=Books;User ID=reader;Password=Books.2024"))
            using (IDataReader reader = Execute(connection, batch))
            {
                Assert.True(reader.Read());
                Assert.Equal("[dbo].Titles", reader.GetString(0));
                Assert.Equal("nvarchar", reader.GetString(1));
                Assert.Equal((short)200, reader["max_length"]);
                Assert.Equal("Books", reader.GetString(3));
                Assert.True(reader.NextResult());
                Assert.True(reader.Read());
                Assert.Equal(@"C:\Data", reader.GetString(0));
            }
        }

        [Fact]
        public void WrongPasswordAndUnknownServerAreRefused()
        {
            SqlException login = Assert.Throws<SqlException>(() => Open("Data Source=TEST;User ID=reader;Password=books.2024"));
            Assert.Equal(18456, login.Number);
            SqlException server = Assert.Throws<SqlException>(() => Open("Data Source=NOWHERE;Integrated Security=True"));
            Assert.Equal(53, server.Number);
            SqlException database = Assert.Throws<SqlException>(() => Open("Data Source=TEST;Initial Catalog=Missing;Integrated Security=True"));
            Assert.Equal(4060, database.Number);
        }

        [Fact]
        public void CatalogQueryOnDatabaseWithoutThoseObjectsIsEmpty()
        {
            using (SqlConnection connection = Open("Data Source=TEST;Initial Catalog=Empty;Integrated Security=True"))
            {
                using (IDataReader reader = Execute(connection, Queries.ExtendedPropertiesForCertificate))
                {
                    Assert.Equal("property_value", reader.GetName(reader.GetOrdinal("property_value")));
                    Assert.False(reader.Read());
                }
                connection.ChangeDatabase("Books");
                using (IDataReader reader = Execute(connection, Queries.Synonym))
                {
                    Assert.False(reader.Read());
                }
            }
        }

        private static SqlConnection Open(string connectionString)
        {
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            return connection;
        }

        private static IDataReader Execute(SqlConnection connection, string sql)
        {
            IDbCommand command = connection.CreateCommand();
            command.CommandText = sql;
            return command.ExecuteReader();
        }
    }
}
