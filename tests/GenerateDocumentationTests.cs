using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Controls;
using Devart.SytaTor.Documenter;
using DevExpress.XtraEditors;
using DocumenterHost;
using GenerateDocumentation;
using PdfSharp.Pdf.IO;
using Xunit;
using static Documenter.Tests.DocumentationScreen;

namespace Documenter.Tests
{
    /// <summary>
    /// Generating a documentation from the studio: the generate dialog with the format and its
    /// options page, the progress steps, Cancel and OK, the written folder or file opened after;
    /// what the dialog and the generator refuse.
    /// </summary>
    [Collection("Studio")]
    public class GenerateDocumentationTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "generated-" + Guid.NewGuid().ToString("N"));

        public GenerateDocumentationTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DOCUMENTER_BROWSER", null);
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// Opens the generate dialog from the toolbar.
        /// </summary>
        private static GenerateDocumentationForm Dialog(RunningStudio studio, DesignDocument document)
        {
            Start(studio, () => Find<ToolStrip>(document.Control, "toolbar").Items["generate"].PerformClick());
            return Form<GenerateDocumentationForm>(studio);
        }

        /// <summary>
        /// Generate in the dialog, then the steps once OK shows: description, state, message.
        /// </summary>
        private static string[] Generate(RunningStudio studio, DesignDocument document, GenerateDocumentationForm dialog)
        {
            Run(studio, () => Click(dialog, "generate"));
            ProgressControl progress = WaitFor(studio, () => Find<ProgressControl>(document.Control) is ProgressControl p && Find<Button>(p, "ok").Visible ? p : null);
            return studio.Invoke(() => progress.Presenter.DataSource.Select(t => t.Description + " " + t.Status + " " + t.ProgressDescription).ToArray());
        }

        private static void Ok(RunningStudio studio, DesignDocument document)
        {
            Run(studio, () => Click(Find<ProgressControl>(document.Control), "ok"));
        }

        [Fact]
        public void GeneratedHtmlFolderHoldsTheDocumentationAndOpensAfterwards()
        {
            string opened = Path.Combine(folder, "opened.txt"), browser = Path.Combine(folder, "browser.sh");
            File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" > " + opened + "\n");
            Process.Start("chmod", "+x " + browser).WaitForExit();
            Environment.SetEnvironmentVariable("DOCUMENTER_BROWSER", browser);
            string output = Path.Combine(folder, "Shop");
            using (RunningStudio studio = new RunningStudio())
            {
                DesignDocument document = Open(studio, "Shop");
                GenerateDocumentationForm dialog = Dialog(studio, document);
                Run(studio, () =>
                {
                    Find<ButtonEdit>(dialog, "edPath").Text = output;
                    Find<CheckEdit>(dialog, "chkOpen").Checked = true;
                });
                string[] steps = Generate(studio, document, dialog);
                Ok(studio, document);
                WaitFor(studio, () => File.Exists(opened));

                Assert.Equal(new[] { "Shop Passed ", "Building document Passed ", "Building document dependencies Passed ", "Applying document settings Passed ",
                    "Generating documentation Passed ", "Completed Passed " }, steps);
                Assert.True(File.Exists(Path.Combine(output, "Servers/SAMPLE/UserDatabases/Shop/Tables/Sales.Customer.html")));
                Assert.Contains("treeview.html", File.ReadAllText(Path.Combine(output, "main.html")));
                Assert.Equal(Path.Combine(output, "main.html"), File.ReadAllText(opened).Trim());
                Assert.Equal("connections refresh generate style", studio.Invoke(() => string.Join(" ", Find<ToolStrip>(document.Control, "toolbar").Items.Cast<ToolStripItem>().Where(i => i.Name.Length > 0 && i.Enabled).Select(i => i.Name))));
                Assert.Null(studio.Invoke(() => Find<ProgressControl>(document.Control)));
            }
        }

        [Fact]
        public void CancelledGenerationLeavesTheDatabasesUndescribedAndTheNextOneWritesThemWithATimestamp()
        {
            using (RunningStudio studio = new RunningStudio())
            {
                DesignDocument document = Open(studio, "Shop");
                Run(studio, () => Tree(document).OnNodeChecked(Node(document, "Staff"), true));
                document.Properties.GetOptions().FileName = Path.Combine(folder, "SAMPLE");
                document.Properties.GetOptions().AppendTimestamp = true;
                GenerateDocumentationForm dialog = Dialog(studio, document);
                Run(studio, () => Click(dialog, "generate"));
                ProgressControl progress = WaitFor(studio, () => Find<ProgressControl>(document.Control) is ProgressControl p && p.Presenter.DataSource.Any(t => t.Status == TaskState.Running) ? p : null);
                Run(studio, () => Click(progress, "cancel"));
                WaitFor(studio, () => Find<Button>(progress, "ok").Visible);
                string[] described = studio.Invoke(() => Tree(document).GetNodes().Where(n => n.DocModel.GetProperty("Described") != null).Select(n => n.Text).ToArray());
                string[] written = Directory.GetFileSystemEntries(folder);
                Ok(studio, document);
                string[] steps = Generate(studio, document, Dialog(studio, document));

                Assert.Empty(described);
                Assert.Empty(written);
                Assert.All(steps, s => Assert.Contains(" Passed", s));
                Assert.Matches(@"^SAMPLE_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d$", Path.GetFileName(Directory.GetDirectories(folder).Single()));
                Assert.Equal(2, Directory.GetDirectories(Directory.GetDirectories(folder).Single(), "*", SearchOption.AllDirectories).Count(d => d.EndsWith("Tables")));
            }
        }

        /// <summary>
        /// A database whose description failed keeps its steps; another described after it leaves
        /// the progress naming a database that has none, and Cancel still stops the generation.
        /// </summary>
        [Fact]
        public void CancelAfterAFailedDescriptionStopsTheGeneration()
        {
            using (ServerFolder server = new ServerFolder("11.0.2100.60", 3, @"
INSERT INTO sys.databases (name, database_id, compatibility_level, state, owner_sid) VALUES ('master', 1, 110, 0, X'01'), ('Books', 5, 110, 0, X'01'), ('Broken', 6, 110, 0, X'01'), ('More', 7, 110, 0, X'01');",
                "Books", DatabaseReaderTests.BooksScript, "Broken", "INSERT INTO no_such_table VALUES (1);", "More", DatabaseReaderTests.BooksScript))
            using (RunningStudio studio = new RunningStudio())
            {
                DesignDocument document = Open(studio, "Books", "Data Source=TEST;User ID=reader;Password=Books.2024");
                Run(studio, () => Tree(document).NavigateTo(Node(document, "Broken").Uid));
                WaitFor(studio, () => Find<ProgressControl>(document.Control) is ProgressControl p && p.Presenter.DataSource.Any(t => t.Status == TaskState.Failed));
                Describe(studio, document, "Books");
                Run(studio, () => Tree(document).OnNodeChecked(Node(document, "More"), true));
                document.Properties.GetOptions().FileName = Path.Combine(folder, "Books");
                GenerateDocumentationForm dialog = Dialog(studio, document);
                Run(studio, () => Click(dialog, "generate"));
                ProgressControl progress = WaitFor(studio, () => Find<ProgressControl>(document.Control) is ProgressControl p && p.Presenter.DataSource.Any(t => t.Status == TaskState.Running) ? p : null);
                Run(studio, () => Click(progress, "cancel"));
                WaitFor(studio, () => Find<Button>(progress, "ok").Visible);

                Assert.Empty(Directory.GetFileSystemEntries(folder));
            }
        }

        [Fact]
        public void PdfIsChosenByTheFileExtensionAndWrittenWithTheTimestampBeforeIt()
        {
            using (RunningStudio studio = new RunningStudio())
            {
                DesignDocument document = Open(studio, "Shop");
                document.Properties.GetOptions().FileName = Path.Combine(folder, "shop.pdf");
                document.Properties.GetOptions().AppendTimestamp = true;
                GenerateDocumentationForm dialog = Dialog(studio, document);
                bool pdf = studio.Invoke(() => Find<RadioButton>(dialog, "pdf").Checked);
                string[] steps = Generate(studio, document, dialog);
                string file = Directory.GetFiles(folder).Single();

                Assert.True(pdf);
                Assert.Equal(FileFormat.Pdf, document.Properties.GetOptions().FileFormat);
                Assert.All(steps, s => Assert.Contains(" Passed", s));
                Assert.Matches(@"^shop_\d{4}-\d\d-\d\d_\d\d-\d\d-\d\d\.pdf$", Path.GetFileName(file));
                using (var reader = PdfReader.Open(file, PdfDocumentOpenMode.Import))
                    Assert.True(reader.PageCount > 10);
            }
        }

        [Fact]
        public void InvalidFolderAndOfflineDatabaseAreRefusedWithTheirMessages()
        {
            using (ServerFolder server = new ServerFolder("11.0.2100.60", 3, @"
INSERT INTO sys.databases (name, database_id, compatibility_level, state, owner_sid) VALUES ('master', 1, 110, 0, X'01'), ('Books', 5, 110, 0, X'01'), ('Old', 6, 110, 6, X'01');",
                "Books", DatabaseReaderTests.BooksScript))
            using (RunningStudio studio = new RunningStudio())
            {
                DesignDocument document = Open(studio, "Old", "Data Source=TEST;User ID=reader;Password=Books.2024");
                GenerateDocumentationForm dialog = Dialog(studio, document);
                Run(studio, () => Find<ButtonEdit>(dialog, "edPath").Text = " ");
                Start(studio, () => Click(dialog, "generate"));
                Form invalid = Form<Form>(studio, f => Find<Label>(f, "message") != null);
                string[] messages = { studio.Invoke(() => Find<Label>(invalid, "message").Text) };
                Run(studio, () =>
                {
                    Click(invalid, "button0");
                    Find<ButtonEdit>(dialog, "edPath").Text = folder;
                });
                Start(studio, () => Click(dialog, "generate"));
                Form refused = Form<Form>(studio, f => Find<Label>(f, "message") != null);
                messages = messages.Concat(new[] { studio.Invoke(() => Find<Label>(refused, "message").Text) }).ToArray();
                Run(studio, () => Click(refused, "button0"));

                Assert.Equal(new[] { DocumenterSR.ErrorDocumentationPathInvalid, "The database \"Old\" cannot be documented: its status is OFFLINE, not ONLINE." }, messages);
                Assert.Empty(Directory.GetFileSystemEntries(folder));
            }
        }
    }
}
