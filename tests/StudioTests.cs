using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Syndication;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Studio;
using Devart.SytaTor.Wcf.Documenter.SqlServer;
using StartPage;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// The studio's start: the licence gate, the main window, the start page and its banner, the
    /// last document and the service host.
    /// </summary>
    [Collection("Studio")]
    public class StudioTests
    {
        [Fact]
        public void MainEndsAtTheRefusingLicenceCheck()
        {
            typeof(Startup).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });

            Assert.Empty(Application.OpenForms.Cast<Form>());
        }

        [Fact]
        public void StudioShowsStartPageAndTheMenuGroupsSetupAdds()
        {
            using (RunningStudio studio = new RunningStudio())
            {
                string caption = studio.Invoke(() => studio.Shell.MainForm.Text);
                bool startPage = studio.Invoke(() => ServiceManager.Windows.OfType<StartPageView>().Any());
                var file = ServiceManager.CommandBars.GetBarControls("CRFileMenu").Single(c => c.Type == CommandBarControlType.MenuGroup);
                var toolbar = ServiceManager.CommandBars.GetBarControls("ToolbarStandard").Single(c => c.Type == CommandBarControlType.MenuGroup);
                var database = ServiceManager.CommandBars.GetBarControls("CRDatabaseMenu").Single();

                Assert.Equal("sytaTor Documenter for SQL Server", caption);
                Assert.True(startPage);
                Assert.Equal(new object[] { "Documenter", "Documenter", 310 }, new object[] { file.Name, file.Group, file.Position });
                Assert.Equal(new object[] { "Documenter", 505, CommandBarItemFlags.BeginGroup }, new object[] { toolbar.Group, toolbar.Position, toolbar.Flags });
                Assert.Equal(new object[] { "ExecuteScript", "Database", 3020 }, new object[] { database.Name, database.Group, database.Position });
            }
        }

        [Fact]
        public void LoadLastProjectOpensTheNewestExistingDdocOnly()
        {
            string folder = Path.Combine(Path.GetTempPath(), "recent-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            string older = Path.Combine(folder, "older.ddoc"), newest = Path.Combine(folder, "newest.ddoc"), script = Path.Combine(folder, "script.sql");
            foreach (string file in new[] { older, newest, script })
                File.WriteAllText(file, "<Documentation />");
            try
            {
                using (RunningStudio studio = new RunningStudio(shell =>
                {
                    ServiceManager.Documents.RegisterDocumentFactory(Guid.NewGuid(), new TextDocumentFactory());
                    foreach (string file in new[] { older, newest, script, Path.Combine(folder, "missing.ddoc") })
                        ServiceManager.Documents.AddRecentFile(file);
                }))
                {
                    string[] opened = studio.Invoke(() => ServiceManager.Documents.OpenDocuments.Select(d => d.Moniker).ToArray());

                    Assert.Equal(new[] { newest }, opened);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void BannerShowsTheFeedAndStepsWithNextAndPrevious()
        {
            const string rss = "<rss version='2.0'><channel><title>News</title><link>http://localhost/</link><description>d</description>"
                + "<item><title>First</title><link>news/1</link></item><item><title>Second</title><link>news/2</link></item></channel></rss>";
            List<SyndicationItem> items = SyndicationFeed.Load(XmlReader.Create(new StringReader(rss))).Items.ToList();
            using (RunningStudio studio = new RunningStudio())
            {
                string[] titles = studio.Invoke(() =>
                {
                    StartPageView page = ServiceManager.Windows.OfType<StartPageView>().Single();
                    typeof(StartPageView).GetMethod("ShowNewsFeed", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(page, new object[] { items });
                    Control banner = page.Controls.Find("rssNewsPanel", false).Single();
                    Control title = banner.Controls.Find("lbTitle", true).Single();
                    Button next = (Button)banner.Controls.Find("btNext", true).Single(), previous = (Button)banner.Controls.Find("btPred", true).Single();
                    string first = title.Text;
                    bool canGoBack = previous.Enabled;
                    next.PerformClick();
                    string second = title.Text;
                    bool canGoOn = next.Enabled;
                    previous.PerformClick();
                    return new[] { banner.Visible.ToString(), first, canGoBack.ToString(), second, canGoOn.ToString(), title.Text };
                });

                Assert.Equal(new[] { "True", "First", "False", "Second", "False", "First" }, titles);
            }
        }

        [Fact]
        public void DocumenterServiceHandsTheRequestsToTheRunningStudiosDocumenterCommand()
        {
            var received = new List<Tuple<IDataConnection, string>>();
            using (RunningStudio studio = new RunningStudio(shell => ServiceManager.Commands.RegisterHandlers("Documenter", "Documenter",
                (ICommand command, ref CommandStatus status, object instance) => { received.Add((Tuple<IDataConnection, string>)instance); status = CommandStatus.Supported; }, null)))
            {
                // No studio program lies beside the tests: the client can only use the running one.
                DocumenterService client = new DocumenterService();
                client.GenerateDocumentation("Data Source=SAMPLE;Initial Catalog=Shop", "Shop");
                client.GenerateDocumentation("Data Source=SAMPLE;Initial Catalog=Shop", "Staff");

                Assert.Equal(new[] { "SAMPLE Shop", "SAMPLE Staff" }, received.Select(r => r.Item1.Name + " " + r.Item2));
                Assert.Same(received[0].Item1, received[1].Item1);
            }
        }

        /// <summary>
        /// Opens .ddoc files as plain text documents.
        /// </summary>
        private sealed class TextDocumentFactory : IDocumentFactory
        {
            public Type GetDocumentType(string filename) { return Path.GetExtension(filename) == ".ddoc" ? typeof(TextDocument) : null; }
            public bool IsDocumentViewSupported(string fileName, string viewKind) { return true; }
            public IPropertyProvider CreateDocData() { return null; }

            public IDocument CreateDocument(string filename, ref string editorCaption, bool createEmpty, Encoding encoding, IHierarchy hierarchy, INode itemId, IPropertyProvider provider)
            {
                return new TextDocument { Moniker = filename };
            }
        }

        private sealed class TextDocument : IDocument
        {
            public Guid EditorFactoryId { get; set; }
            public string Moniker { get; set; }
            public Control Control { get; } = new TextBox();
            public void Load(string fileName) { Control.Text = File.ReadAllText(fileName); }
            public void Save(string fileName) { File.WriteAllText(fileName, Control.Text); }
        }
    }
}
