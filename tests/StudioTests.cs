using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Syndication;
using System.Windows.Forms;
using System.Xml;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Studio;
using Devart.SytaTor.Wcf.Documenter.SqlServer;
using DocumenterHost;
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
        public void DocumenterServiceOpensTheDocumentationOfTheDatabaseInTheRunningStudio()
        {
            using (RunningStudio studio = new RunningStudio())
            {
                // No studio program lies beside the tests: the client can only use the running one.
                DocumenterService client = new DocumenterService();
                client.GenerateDocumentation("Data Source=SAMPLE;Initial Catalog=Shop;User ID=sa;Password=Sample.2012", "Shop");
                DesignDocument document = DocumentationScreen.Loaded(studio);

                Assert.Equal("SAMPLE.ddoc", document.Moniker);
                Assert.Equal("SAMPLE", document.Properties.Connections.Single().Name);
                Assert.Equal(new[] { "Shop" }, studio.Invoke(() => DocumentationScreen.Node(document, "User Databases").Nodes.Where(n => n.Checked).Select(n => n.Text).ToArray()));
            }
        }
    }
}
