using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Compare;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;
using DocumenterImageMapping;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// Documenting a database of a server folder: servers loaded and the chosen database described
    /// through DatabaseDocumenter with the services the SQL Server module registers, then written
    /// as HTML; what the included flags leave out; the server's version and SQL Azure.
    /// </summary>
    [Collection("SQL Server root")]
    public class DatabaseDocumenterTests
    {
        private const string Books = "Servers/TEST/UserDatabases/Books/";

        // Books (described from DatabaseReaderTests' catalog), Old (offline) and master.
        private const string ServerScript = @"
INSERT INTO sys.databases (name, database_id, compatibility_level, state, owner_sid) VALUES ('master', 1, 110, 0, X'01'), ('Books', 5, 110, 0, X'01'), ('Old', 6, 110, 6, X'01');";

        private sealed class IncludedSection : Dictionary<string, bool>, IIncludedSection
        {
            public void AddIncluded(string uid, bool includedState) { this[uid] = includedState; }
            public void RemoveIncluded(string uid) { Remove(uid); }
            public bool? GetIncluded(string uid) { bool value; return TryGetValue(uid, out value) ? value : (bool?)null; }
        }

        /// <summary>
        /// The services the SQL Server module registers, with the repository's and the comparison's,
        /// as the studio registers them when it starts.
        /// </summary>
        private static IIocContainer Container()
        {
            IIocContainer container = ServiceManager.Container.CreateChild();
            new RepositoryRegistration().Register(container);
            new CompareRegistration().Register(container);
            new Devart.SytaTor.Documenter.SqlServer.IocModuleRegistration().Register(container);
            return container;
        }

        private static async Task<DocModel> LoadServer(DatabaseDocumentation.DatabaseDocumenter documenter, IncludedSection section, Progress progress)
        {
            documenter.ErrorOccurred += (sender, e) => progress.SetMessage(e.Value);
            documenter.InitializeControllers(new IDataConnection[] { new DataConnection(Constants.SqlProviderId, "Data Source=TEST;User ID=reader;Password=Books.2024") });
            return await documenter.BuildModelAsync(section, new IProgress[] { progress });
        }

        private static IEnumerable<IDocModel> Databases(DocModel root, string collection)
        {
            return root.GetMemberValue<DocModelCollection>("Servers").Single().GetMemberValue<DocModelCollection>(collection);
        }

        /// <summary>
        /// Documents Books, chosen as the tree does it, into a new folder.
        /// </summary>
        private static async Task<string> Document(IIocContainer container, IncludedSection section, Progress progress)
        {
            var documenter = new DatabaseDocumentation.DatabaseDocumenter(container, new TextCache(new ProductConfig.ProductInfo2()));
            DocModel root = await LoadServer(documenter, section, progress);
            DocModel books = (DocModel)Databases(root, "UserDatabases").Single(d => d.Name == "Books");
            section.AddIncluded(UidHelper.CreateUid(books), true);
            books.Included = true;
            await documenter.DescribeAsync(DocModelUtils.GetDatabasesForDocumentation(root).ToArray(), section, progress);
            documenter.DisposeControllers();
            string folder = Path.Combine(Path.GetTempPath(), "books-doc-" + Guid.NewGuid().ToString("N"));
            var generator = new DocumentationGenerator(container);
            generator.SetDocumentationPath(folder);
            generator.Generate(root, progress);
            return folder;
        }

        /// <summary>
        /// A page's text: its elements apart, the coloured words of its SQL together.
        /// </summary>
        private static string Text(string folder, string page)
        {
            string html = Regex.Replace(File.ReadAllText(Path.Combine(folder, page)), "</?font[^>]*>", string.Empty);
            return WebUtility.HtmlDecode(Regex.Replace(html, "<[^>]+>", " ")).Replace('\u00A0', ' ');
        }

        [Fact]
        public async Task DatabaseIsDocumentedWithItsObjectsInTheirGroupsScriptsAndDependencies()
        {
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, ServerScript, "Books", DatabaseReaderTests.BooksScript + @"
INSERT INTO sys.service_queues (name, object_id, schema_id, max_readers, is_activation_enabled, is_receive_enabled, is_enqueue_enabled, is_retention_enabled, is_poison_message_handling_enabled)
  VALUES ('OrderQueue', 107, 5, 0, 0, 1, 1, 0, 1);
INSERT INTO sys.services (name, service_id, principal_id, service_queue_id) VALUES ('OrderService', 65536, 5, 107);"))
            {
                Progress progress = new Progress();
                string output = await Document(Container(), new IncludedSection(), progress);
                try
                {
                    string customer = Text(output, Books + "Tables/Sales.Customer.html");
                    string order = File.ReadAllText(Path.Combine(output, Books + "Tables/Sales.Order.html"));
                    string procedure = Text(output, Books + "Programmability/Procedures/Sales.AddOrder.html");

                    Assert.Empty(folder.Errors);
                    Assert.DoesNotContain(progress.Messages, m => m.Contains("could not"));
                    Assert.Contains("A buyer.", customer);
                    Assert.Matches(@"Primary key PK_Customer; Clustered index PK_Customer\s+Id\s+int", customer);
                    Assert.Matches(@"Name\s+nvarchar\s+100.*Full name\.", customer);
                    Assert.DoesNotContain("Primary key UQ_Customer_Name", customer);
                    Assert.Matches(@"Owner\s+clerk\s", Text(output, Books + "ServiceBrokers/Services/OrderService.html"));
                    Assert.Contains("CREATE TABLE [Sales].[Customer]", customer);
                    Assert.Contains("Foreign key FK_Order_Customer to Sales.Customer", Text(output, Books + "Tables/Sales.Order.html"));
                    Assert.Contains("href=\"../../../../../Servers/TEST/UserDatabases/Books/Tables/Sales.Customer.html\"", order);
                    Assert.Contains("Programmability/Procedures/Sales.AddOrder.html\"", order);
                    Assert.Matches(@"@CustomerId\s+int\s+4\s+@Qty\s+int\s+4\s+Permissions", procedure);
                    Assert.Contains("CREATE PROCEDURE Sales.AddOrder @CustomerId int, @Qty int OUTPUT AS", procedure);
                    Assert.Matches(@"Depends On\s+Sales\.Order\s", procedure);
                    Assert.Matches(@"Depends On\s+Sales\.Order\s", Text(output, Books + "Programmability/Functions/ScalarValuedFunctions/Sales.OrderCount.html"));
                    Assert.Matches(@"Depends On\s+Sales\.Customer\s", Text(output, Books + "Views/dbo.Customer.html"));
                    Assert.Contains("Buyer names.", Text(output, Books + "Views/dbo.Customer.html"));
                    Assert.Contains("CREATE SYNONYM [dbo].[Clients] FOR [Sales].[Customer]", Text(output, Books + "Synonyms/dbo.Clients.html"));
                    Assert.Contains("CREATE SEQUENCE [Sales].[OrderNo] AS int START WITH 1", Text(output, Books + "Programmability/Sequences/Sales.OrderNo.html"));
                    Assert.Contains("Selling.", Text(output, Books + "Security/Schemas/Sales.html"));
                    Assert.True(File.Exists(Path.Combine(output, Books + "Security/Users/clerk.html")));
                    Assert.True(File.Exists(Path.Combine(output, Books + "Security/Roles/DatabaseRoles/Clerks.html")));
                    Assert.Empty(Directory.GetFiles(output, "*Old*", SearchOption.AllDirectories));
                    // Every page's links, and the tree's, lead to files of the output.
                    foreach (string page in Directory.GetFiles(output, "*.html", SearchOption.AllDirectories).Concat(new[] { Path.Combine(output, "scripts", "treeview-data.js") }))
                    {
                        string from = page.EndsWith(".js") ? output : Path.GetDirectoryName(page);
                        foreach (Match link in Regex.Matches(File.ReadAllText(page), "(?:src|href|icon)\"?[=:] ?\"([^\"#]+)\""))
                            Assert.True(File.Exists(Path.Combine(from, link.Groups[1].Value)), page + " refers to a missing " + link.Groups[1].Value);
                    }
                }
                finally
                {
                    Directory.Delete(output, true);
                }
            }
        }

        /// <summary>
        /// A role's member is listed on the role's page and the role on the member's, with the
        /// member's permissions on objects; an index's included column stays out of its key
        /// columns and is scripted as INCLUDE.
        /// </summary>
        [Fact]
        public async Task RoleMembersObjectPermissionsAndIncludedIndexColumnsReachTheirPages()
        {
            string included = "INSERT INTO sys.index_columns (object_id, index_id, index_column_id, column_id, key_ordinal, is_included_column) VALUES (101, 2, 2, 3, 0, 1);";
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, ServerScript, "Books", DatabaseReaderTests.BooksScript + included))
            {
                string output = await Document(Container(), new IncludedSection(), new Progress());
                try
                {
                    string order = Text(output, Books + "Tables/Sales.Order.html");
                    string clerk = Text(output, Books + "Security/Users/clerk.html");

                    Assert.Matches(@"Members\s+clerk\s", Text(output, Books + "Security/Roles/DatabaseRoles/Clerks.html"));
                    Assert.Matches(@"Role Memberships\s+Name\s+Clerks\s", clerk);
                    Assert.Matches(@"Object Level Permissions\s+Object Name\s+Object Type\s+Type\s+Action\s+AddOrder\s+Procedure\s+GRANT\s+EXECUTE\s", clerk);
                    Assert.Matches(@"IX_Order_CustomerId\s+CustomerId\s+False\s", order);
                    Assert.Contains("INDEX [IX_Order_CustomerId] ON [Sales].[Order] ([CustomerId]) INCLUDE ([Qty])", order);
                }
                finally
                {
                    Directory.Delete(output, true);
                }
            }
        }

        /// <summary>
        /// A procedure created WITH ENCRYPTION has no text in sys.sql_modules; its page shows the
        /// text kept encrypted in sys.sysobjvalues (family_guid 11223344-..., object 107).
        /// </summary>
        [Fact]
        public async Task EncryptedProcedureIsDocumentedWithItsText()
        {
            string server = ServerScript + @"
INSERT INTO sys.database_recovery_status (database_id, family_guid) VALUES (5, '11223344-5566-7788-99aa-bbccddeeff00');";
            string books = DatabaseReaderTests.BooksScript + @"
INSERT INTO sys.procedures (name, object_id, schema_id) VALUES ('OrderTotal', 107, 5);
INSERT INTO sys.sql_modules (object_id, definition) VALUES (107, NULL);
INSERT INTO sys.sysobjvalues (valclass, objid, subobjid, imageval) VALUES (1, 107, 1, X'52946EF3106FFA90F578C43CC4D8AD2089BB09CAB7BA3979B81680A25C2E06BE13F5AFCAFDE7F832BCF9DA02516C1A326480D8ACDB3765852BAAD05E29D15E369020C3D524EA8948691F6BDC6EF263B398D1647FCE9615C460E1EDAE8014DD92FF8C614D1D0D90F1CAEBFAA862480C3CB8FD3D2A7B0C458D79F9656ECAA38D961AF6B521F14886BE940E3FF4CD464EEDB73C06BACB21F11944DACE6121CBADDFF3872B81791661215E9C74FAD363');";
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, server, "Books", books))
            {
                Progress progress = new Progress();
                string output = await Document(Container(), new IncludedSection(), progress);
                try
                {
                    Assert.DoesNotContain(progress.Messages, m => m.Contains("could not"));
                    Assert.Contains("CREATE PROCEDURE Sales.OrderTotal WITH ENCRYPTION AS SELECT COUNT(*) FROM Sales.[Order]", Text(output, Books + "Programmability/Procedures/Sales.OrderTotal.html"));
                }
                finally
                {
                    Directory.Delete(output, true);
                }
            }
        }

        /// <summary>
        /// A database that is not online shows its status in its name; its refusal is tested
        /// where the generation checks it (GenerateDocumentationTests).
        /// </summary>
        [Fact]
        public async Task DatabaseThatIsNotOnlineShowsItsStatus()
        {
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, ServerScript))
            {
                DocModel root = await LoadServer(new DatabaseDocumentation.DatabaseDocumenter(Container(), new TextCache(new ProductConfig.ProductInfo2())), new IncludedSection(), new Progress());

                Assert.Equal("Old (OFFLINE)", Databases(root, "UserDatabases").Single(d => d.Name == "Old").DisplayName);
                Assert.Equal("Books", Databases(root, "UserDatabases").Single(d => d.Name == "Books").DisplayName);
            }
        }

        /// <summary>
        /// An object flagged out is not written, nor linked to; a section switched off for a kind
        /// of object leaves that member out of their pages; databases not chosen are not described.
        /// </summary>
        [Fact]
        public async Task IncludedFlagsLeaveObjectsAndSectionsOut()
        {
            using (ServerFolder folder = new ServerFolder("11.0.2100.60", 3, ServerScript, "Books", DatabaseReaderTests.BooksScript))
            {
                IncludedSection section = new IncludedSection();
                section.AddIncluded("Root[Project].List[Servers].Server[TEST].List[UserDatabases].Database[Books].List[Tables].Table[Sales.Order]", false);
                section.AddIncluded("Tables.Columns", false);
                string output = await Document(Container(), section, new Progress());
                try
                {
                    string customer = File.ReadAllText(Path.Combine(output, Books + "Tables/Sales.Customer.html"));

                    Assert.False(File.Exists(Path.Combine(output, Books + "Tables/Sales.Order.html")));
                    Assert.Contains("<span class=\"text-muted\">Sales.Order</span>", File.ReadAllText(Path.Combine(output, Books + "Programmability/Procedures/Sales.AddOrder.html")));
                    Assert.DoesNotContain(">Columns</h2>", customer);
                    Assert.Contains(">Indexes</h2>", customer);
                    Assert.False(Directory.Exists(Path.Combine(output, "Servers/TEST/SystemDatabases/master")));
                }
                finally
                {
                    Directory.Delete(output, true);
                }
            }
        }

        /// <summary>
        /// Servers before 2005 are marked not supported; 2005 has no encryption algorithm to show,
        /// 2008 R2 has; on SQL Azure only the default database (the login's, Books) is documented.
        /// </summary>
        [Theory]
        [InlineData("8.00.2039", 3, "TEST (Not Supported)", null, null)]
        [InlineData("9.00.5000.00", 3, "TEST", "master, Books, Old", false)]
        [InlineData("10.50.2500.0", 3, "TEST", "master, Books, Old", true)]
        [InlineData("11.0.2100.60", 5, "TEST", "Books", true)]
        public async Task ServerVersionAndSqlAzureShapeTheServer(string version, int engineEdition, string name, string databases, bool? encryption)
        {
            using (ServerFolder folder = new ServerFolder(version, engineEdition, ServerScript))
            {
                DocModel root = await LoadServer(new DatabaseDocumentation.DatabaseDocumenter(Container(), new TextCache(new ProductConfig.ProductInfo2())), new IncludedSection(), new Progress());
                IDocModel server = root.GetMemberValue<DocModelCollection>("Servers").Single();
                List<IDocModel> all = server.GetMemberValue<List<DocModel>>("Databases").Cast<IDocModel>().ToList();

                Assert.Equal(name, server.Name);
                Assert.Equal(databases, all.Count == 0 ? null : string.Join(", ", all.Select(d => d.Name)));
                foreach (IDocModel database in all)
                {
                    IProperty algorithm = database.GetMemberValue<IncludableList<IProperty>>("DatabaseProperties").Single(p => p.Name == "EncryptionAlgorithm");
                    Assert.Equal(encryption, ((IIncludable)algorithm).Included);
                    Assert.Equal(encryption == true ? "N/A" : "N/S", algorithm.Value.ToString());
                }
            }
        }
    }
}
