using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.Cef;
using WebBrowser = Devart.Cef.WebBrowser;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using DocumenterHost;
using Xunit;
using static Documenter.Tests.DocumentationScreen;

namespace Documenter.Tests
{
    /// <summary>
    /// The documentation screen of a running studio on the sample server: a new documentation of
    /// the chosen connections, the preview of the selected node and its links, the style, Find,
    /// the .ddoc saved and reopened, errors in the error list and connections changed or removed
    /// under it; the states the screen goes through.
    /// </summary>
    [Collection("Studio")]
    public class DocumenterScreenTests
    {
        private static bool GenerateEnabled(DesignDocument document)
        {
            return Find<ToolStrip>(document.Control, "toolbar").Items["generate"].Enabled;
        }

        /// <summary>
        /// The enabled commands and whether the tree is, e.g. "connections refresh style tree".
        /// </summary>
        private static string Commands(DesignDocument document)
        {
            var enabled = Find<ToolStrip>(document.Control, "toolbar").Items.Cast<ToolStripItem>().Where(i => i.Name.Length > 0 && i.Enabled).Select(i => i.Name);
            return string.Join(" ", enabled.Concat(Find<Devart.SytaTor.Documenter.Views.TreeView>(document.Control).Enabled ? new[] { "tree" } : new string[0]));
        }

        /// <summary>
        /// Answers the question the documentation asks with its button.
        /// </summary>
        private static void Answer(RunningStudio studio, string button)
        {
            Form question = WaitFor(studio, () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && Find<Label>(f, "message") != null));
            Run(studio, () => Click(question, button));
        }

        [Fact]
        public void NewDocumentationShowsTheServerAndDatabasesOfTheChosenConnectionToCheck()
        {
            using (RunningStudio studio = new RunningStudio())
            {
                ServiceManager.GetService<IDataConnectionService>().AddConnection(Constants.SqlProviderId, Sa);
                Start(studio, () => ServiceManager.Commands.InvokeCommand("Documenter", "Documenter", null));
                ConnectionsForm form = Form<ConnectionsForm>(studio);
                Run(studio, () =>
                {
                    Find<CheckedListBox>(form, "connections").SetItemChecked(0, true);
                    Click(form, "ok");
                });
                DesignDocument document = Loaded(studio);
                string[] tree = studio.Invoke(() => Tree(document).GetNodes().Select(n => n.Text + (n.Checked ? "+" : "")).ToArray());
                bool before = studio.Invoke(() => GenerateEnabled(document));
                Describe(studio, document, "Staff");
                string[] staff = studio.Invoke(() => Tree(document).GetNodes().Where(n => n.Checked).Select(n => n.Text).ToArray());
                bool described = studio.Invoke(() => GenerateEnabled(document));
                Run(studio, () => Tree(document).OnNodeChecked(Node(document, "Shop"), true));

                Assert.Equal(new[] { "Cover Page+", "Servers", "SAMPLE", "System Databases", "master", "model", "msdb", "tempdb", "User Databases", "Shop", "Staff" }, tree);
                Assert.Equal("SAMPLE.ddoc", document.Moniker);
                Assert.False(before);
                // Describing a database left out leaves it, its folders and its objects out.
                Assert.Equal(new[] { "Cover Page" }, staff);
                Assert.False(described);
                Assert.True(studio.Invoke(() => GenerateEnabled(document)));
                Assert.Equal(new[] { "Cover Page+", "Servers+", "SAMPLE+", "User Databases+", "Shop+" }, studio.Invoke(() => Tree(document).GetNodes().Where(n => n.DocModel.Included).Select(n => n.Text + (n.Checked ? "+" : "")).ToArray()));
                Assert.Equal(true, document.GetIncludedSection().GetIncluded(Node(document, "Shop").Uid));
            }
        }

        [Fact]
        public void ConnectionsAcceptedWithNoneCheckedLeaveTheDocumentationNotConnectedWithoutAnError()
        {
            using (RunningStudio studio = new RunningStudio())
            {
                Start(studio, () => ServiceManager.Commands.InvokeCommand("Documenter", "Documenter", null));
                ConnectionsForm form = Form<ConnectionsForm>(studio);
                Run(studio, () => Click(form, "ok"));
                DesignDocument document = studio.Invoke(() => ServiceManager.Documents.OpenDocuments.OfType<DesignDocument>().Single());

                WaitFor(studio, () => Commands(document) == "connections");
                Assert.False(studio.Invoke(() => Application.OpenForms.Cast<Form>().Any(f => f.Visible && Find<Label>(f, "message") != null)));
            }
        }

        [Fact]
        public void SelectedNodeShowsItsPageALinkSelectsItsNodeAndTheStyleChanges()
        {
            using (RunningStudio studio = new RunningStudio())
            {
                DesignDocument document = Open(studio, "Shop");
                Describe(studio, document, "Shop");
                Run(studio, () => Tree(document).NavigateTo(Node(document, "Sales.Customer").Uid));
                string customer = studio.Invoke(() => Page(document));
                var browser = studio.Invoke(() => Find<WebBrowser>(document.Control));
                var link = new BeforeBrowseEventArgs(Node(document, "Tables").Uid);
                Run(studio, () => ((EventHandler<BeforeBrowseEventArgs>)typeof(WebBrowser).GetField("BeforeBrowse", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(browser))(browser, link));
                Run(studio, () => ((ToolStripComboBox)Find<ToolStrip>(document.Control, "toolbar").Items["style"]).SelectedItem = "Slate");

                Assert.Contains("A customer of the shop.", customer);
                Assert.Matches(@"Email\s+nvarchar\s+200", customer);
                Assert.True(link.Cancel);
                Assert.Same(Node(document, "Tables").DocModel, Tree(document).GetSelectedModel());
                Assert.Matches(@"Objects\s+• dbo.AuditLog\s+• Sales.Customer", studio.Invoke(() => Page(document)));
                Assert.Equal("bootstrap/Slate.css", document.GetSettings().Style);
                Assert.True(document.Modified);
            }
        }

        [Fact]
        public void FindSelectsTheMatchesInThePreviewInTurn()
        {
            using (RunningStudio studio = new RunningStudio())
            {
                DesignDocument document = Open(studio, "Shop");
                Describe(studio, document, "Shop");
                Run(studio, () => Tree(document).NavigateTo(Node(document, "Sales.Customer").Uid));
                Run(studio, () => ServiceManager.Commands.InvokeCommand("Find", "Edit", null));
                Form find = WaitFor(studio, () => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "Find" && f.Visible));
                RichTextBox page = (RichTextBox)studio.Invoke(() => Find<WebBrowser>(document.Control).Controls[0]);
                Func<string> findNext = () => studio.Invoke(() =>
                {
                    Click(find, "findNext");
                    return page.SelectedText + "@" + page.SelectionStart;
                });
                Run(studio, () => Find<TextBox>(find, "pattern").Text = "email");
                string first = findNext(), second = findNext();
                string all = studio.Invoke(() =>
                {
                    Click(find, "findAll");
                    return page.SelectedText + "@" + page.SelectionStart;
                });

                Assert.StartsWith("Email@", first);
                Assert.StartsWith("Email@", second);
                Assert.True(int.Parse(second.Split('@')[1]) > int.Parse(first.Split('@')[1]));
                Assert.Equal(first, all);
            }
        }

        [Fact]
        public void SavedDocumentationReopensWithItsConnectionCheckedDatabasesIncludeFlagsAndStyle()
        {
            string file = Path.Combine(Path.GetTempPath(), "shop-" + Guid.NewGuid().ToString("N") + ".ddoc");
            try
            {
                using (RunningStudio studio = new RunningStudio())
                {
                    DesignDocument document = Open(studio, "Shop");
                    IDataConnection connection = document.Properties.Connections.Single();
                    Describe(studio, document, "Shop");
                    Run(studio, () =>
                    {
                        Tree(document).OnNodeChecked(Node(document, "Views"), false);
                        ((ToolStripComboBox)Find<ToolStrip>(document.Control, "toolbar").Items["style"]).SelectedItem = "Slate";
                        ServiceManager.Documents.SaveDocument(document, file);
                        ServiceManager.Documents.CloseDocument(document);
                        ServiceManager.UIShell.OpenEditor(file, null, Guid.Empty, null, null, null, true);
                    });
                    DesignDocument reopened = Loaded(studio);
                    Describe(studio, reopened, "Shop");
                    string[] databases = studio.Invoke(() => Node(reopened, "User Databases").Nodes.Concat(Node(reopened, "Shop").Nodes).Select(n => n.Text + (n.Checked ? "+" : "")).ToArray());

                    Assert.Equal(file, reopened.Moniker);
                    Assert.Same(connection, reopened.Properties.Connections.Single());
                    Assert.Equal(new[] { "Shop+", "Staff", "Tables+", "Views", "Synonyms+", "Programmability+", "Security+" }, databases);
                    Assert.False(Node(reopened, "Views").DocModel.Included);
                    Assert.False(Node(reopened, "Staff").DocModel.Included);
                    Assert.Equal("bootstrap/Slate.css", reopened.GetSettings().Style);
                    Assert.Equal(file, ServiceManager.Documents.RecentFiles.First());
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ALoadStoppedForANewOneDisablesTheCommandsUntilTheNewOneEndsLoaded()
        {
            using (RunningStudio studio = new RunningStudio())
            {
                IDataConnection connection = ServiceManager.GetService<IDataConnectionService>().AddConnection(Constants.SqlProviderId, Sa);
                string[] states = studio.Invoke(() =>
                {
                    ServiceManager.Commands.InvokeCommand("Documenter", "Documenter", Tuple.Create(connection, "Staff"));
                    DesignDocument loading = ServiceManager.Documents.OpenDocuments.OfType<DesignDocument>().Single();
                    string first = Commands(loading);
                    loading.Connections().Update(new[] { "Shop" });
                    return new[] { first, Commands(loading) };
                });
                DesignDocument document = Loaded(studio);

                Assert.Equal(new[] { "", "" }, states);
                Assert.Equal("connections refresh generate style tree", studio.Invoke(() => Commands(document)));
                Assert.Equal(new[] { "Shop" }, studio.Invoke(() => Node(document, "User Databases").Nodes.Where(n => n.Checked).Select(n => n.Text).ToArray()));
                Assert.False(studio.Invoke(() => Application.OpenForms.Cast<Form>().Any(f => f.Visible && Find<Label>(f, "message") != null)));
            }
        }

        [Fact]
        public void RemovingTheConnectionWhileLoadingAsksAndClosesTheDocumentOnlyOnYes()
        {
            using (RunningStudio studio = new RunningStudio())
            {
                IDataConnectionService service = ServiceManager.GetService<IDataConnectionService>();
                IDataConnection connection = service.AddConnection(Constants.SqlProviderId, Sa);
                Start(studio, () =>
                {
                    ServiceManager.Commands.InvokeCommand("Documenter", "Documenter", Tuple.Create(connection, "Shop"));
                    service.RemoveConnections(new[] { connection });
                });
                Answer(studio, "button1");
                DesignDocument document = Loaded(studio);
                bool kept = service.Connections.Contains(connection);
                Start(studio, () =>
                {
                    document.Connections().Update(null);
                    service.RemoveConnections(new[] { connection });
                });
                Answer(studio, "button0");
                WaitFor(studio, () => !ServiceManager.Documents.OpenDocuments.Any());

                Assert.True(kept);
                Assert.Empty(service.Connections);
                Assert.False(studio.Invoke(() => Application.OpenForms.Cast<Form>().Any(f => f.Visible && Find<Label>(f, "message") != null)));
            }
        }

        [Fact]
        public void RefusedConnectionGoesToTheErrorListAndChangingItReloadsTheTreeRemovingItCloses()
        {
            string file = Path.Combine(Path.GetTempPath(), "refused-" + Guid.NewGuid().ToString("N") + ".ddoc");
            File.WriteAllText(file, "<Documentation><Connection ConnectionString=\"Data Source=SAMPLE;User ID=sa;Password=wrong\" /></Documentation>");
            try
            {
                using (RunningStudio studio = new RunningStudio())
                {
                    Run(studio, () => ServiceManager.UIShell.OpenEditor(file, null, Guid.Empty, null, null, null, true));
                    DesignDocument document = Loaded(studio);
                    string[] errors = Errors(studio);
                    int servers = Node(document, "Servers").Nodes.Count;
                    IDataConnection connection = document.Properties.Connections.Single();
                    Run(studio, () => ServiceManager.GetService<IDataConnectionService>().ModifyConnection(connection, Sa));
                    WaitFor(studio, () => Tree(document).GetNodes().Any(n => n.Text == "Shop") && Find<Devart.SytaTor.Controls.ProgressControl>(document.Control) == null);
                    string[] after = Errors(studio);
                    Run(studio, () => ServiceManager.GetService<IDataConnectionService>().RemoveConnections(new[] { connection }));

                    Assert.Equal(0, servers);
                    Assert.Equal(new[] { "Error | The server could not be described: Login failed for user 'sa'. | " + file }, errors);
                    Assert.Empty(after);
                    Assert.True(document.Modified);
                    Assert.Empty(ServiceManager.Documents.OpenDocuments);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
