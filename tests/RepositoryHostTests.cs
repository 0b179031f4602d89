using System.Linq;
using System.Threading.Tasks;
using Devart.Data.SqlServer;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.SqlServer;
using DocumenterRepository;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// Loading a server through the repository host: the server model with its version,
    /// properties and settings, its logins and databases; refused connections.
    /// </summary>
    [Collection("SQL Server root")]
    public class RepositoryHostTests
    {
        private const string ServerScript = @"
INSERT INTO server.properties (name, value) VALUES ('Edition', 'Test Edition'), ('ProductLevel', 'SP1'), ('Collation', 'Latin1_General_CI_AS'), ('IsClustered', 0);
INSERT INTO server.msver (""index"", name, internal_value, character_value) VALUES (1, 'ProductName', NULL, 'Microsoft SQL Server'), (16, 'ProcessorCount', 8, '8');
INSERT INTO server.registry (rootkey, key, value_name, data) VALUES
  ('HKEY_LOCAL_MACHINE', 'SOFTWARE\Microsoft\MSSQLSERVER\Setup', 'SQLDataRoot', 'D:\Data'),
  ('HKEY_LOCAL_MACHINE', 'Software\Microsoft\MSSQLServer\MSSQLServer', 'BackupDirectory', 'D:\Backup');
INSERT INTO server.fulltext_service (property, value) VALUES ('IsFullTextInstalled', 1), ('upgrade_option', 1);
INSERT INTO sys.configurations (configuration_id, name, value, value_in_use) VALUES (115, 'nested triggers', 1, 1), (124, 'default language', 1, 1), (505, 'network packet size (B)', 8192, 8192);
INSERT INTO sys.syslanguages (langid, name, lcid) VALUES (0, 'us_english', 1033), (1, 'Deutsch', 1031);
INSERT INTO sys.databases (name, database_id, create_date, compatibility_level, collation_name, recovery_model_desc, is_read_only, owner_sid) VALUES
  ('master', 1, '2003-04-08 09:13:36.000', 110, 'Latin1_General_CI_AS', 'SIMPLE', 0, X'01'),
  ('Books', 5, '2024-05-01 12:00:00.000', 100, 'Latin1_General_CS_AS', 'FULL', 1, X'01');";

        [Fact]
        public async Task ServerLoadsWithItsSettingsLoginsAndDatabases()
        {
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, ServerScript))
            using (RepositoryHost host = folder.Connect())
            {
                SqlServerModel server = (SqlServerModel)await host.GetServerAsync(folder.Progress());

                Assert.Equal(11002100, server.ServerVersion);
                Assert.Equal("TEST", server.ServerName);
                Assert.Equal("Test Edition", server.Edition);
                Assert.Equal("SP1", server.ProductLevel);
                Assert.False(server.IsAzure);
                Assert.Equal(@"D:\Backup", server.DefaultBackupLocation);
                Assert.Equal(@"D:\Data", server.RootDirectory);
                Assert.Equal(8, server.ProcessorCount);
                Assert.True(server.NestedTriggersEnabled);
                Assert.Equal(8192, server.NetworkPacketSize);
                Assert.Equal("Deutsch", server.DefaultLanguage);
                Assert.Equal(FullTextUpgrade.Reset, server.FullTextUpgrade);

                IDbObjectModel login = Assert.Single(server.Members.GetMembersOfType(DbObjectType.Login));
                SqlDatabaseModel books = server.Members.GetMembersOfType(DbObjectType.Database).Cast<SqlDatabaseModel>().Single(d => d.Name == "Books");
                Assert.True(server.Members.GetMembersOfType(DbObjectType.Database).Single(d => d.Name == "master").IsSystem);
                Assert.False(books.IsSystem);
                Assert.Equal(100, books.CompatibilityLevel);
                Assert.Equal("Latin1_General_CS_AS", books.CollationName);
                Assert.Equal("FULL", books.Recovery);
                Assert.True(books.IsReadOnly);
                Assert.Same(login, books.Owner.Object);
                Assert.Same(books, login.GetReference("DefaultDatabase").Object);
                Assert.Empty(folder.Errors);
            }
        }

        [Fact]
        public async Task RefusedConnectionGivesTheServersError()
        {
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, ServerScript))
            using (RepositoryHost host = folder.Connect("Data Source=TEST;User ID=reader;Password=books.2024"))
            {
                SqlException error = await Assert.ThrowsAsync<SqlException>(() => host.GetServerAsync(folder.Progress()));

                Assert.Equal(18456, error.Number);
                Assert.Same(error, Assert.Single(folder.Errors));
            }
        }
    }
}
