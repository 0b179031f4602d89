using System;
using System.IO;
using System.Linq;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using DocumenterImageMapping;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Documenter.Tests
{
    /// <summary>
    /// The PDF documentation of the Shop tree: one file with a page per object and bookmarks by
    /// object, the temp folder gone; a target that can't be written is reported.
    /// </summary>
    [Collection("Studio")]
    public class PdfDocumentationTests : IClassFixture<ShopDocumentation>, IDisposable
    {
        private readonly ShopDocumentation shop;
        private readonly string folder = Path.Combine(Path.GetTempPath(), "pdf-doc-" + Guid.NewGuid().ToString("N"));
        private readonly Progress progress = new Progress();

        public PdfDocumentationTests(ShopDocumentation shop)
        {
            this.shop = shop;
            Directory.CreateDirectory(folder);
        }

        private void Generate(string path)
        {
            IIocContainer container = ServiceManager.Container.CreateChild();
            container.Register<SqlServerImageProvider, IHtmlImageProvider>();
            var generator = new DocumentationExport.DocumentationGenerator(container);
            generator.SetDocumentationPath(path);
            generator.Generate(shop.Root, progress);
        }

        [Fact]
        public void GenerateWritesOnePdfWithAPageAndABookmarkPerObject()
        {
            Generate(Path.Combine(folder, "shop.pdf"));

            Assert.Equal(new[] { "shop.pdf" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName));
            Assert.Equal(new[] { DocumenterSR.Generating, "SAMPLE is being generated" }, progress.Messages.Take(2));
            Assert.Equal(1, progress.Finished);
            using (PdfDocument pdf = PdfReader.Open(Path.Combine(folder, "shop.pdf"), PdfDocumentOpenMode.Import))
            {
                string[] objects = { "Shop documentation", "SAMPLE", "SystemDatabases", "UserDatabases", "Shop", "Tables", "dbo.Customer", "dbo.Order", "Views" };

                Assert.Equal(objects, pdf.Outlines.Select(o => o.Title));
                Assert.Equal(objects.Length, pdf.Outlines.Select(o => o.DestinationPage).Distinct().Count());
                Assert.Equal(objects.Length, pdf.PageCount);
            }
        }

        [Fact]
        public void UnwritableTargetIsReportedAndTheTempFolderRemoved()
        {
            string target = Path.Combine(folder, "taken.pdf");
            Directory.CreateDirectory(target);

            Generate(target);

            Assert.Contains(progress.Messages, m => m.StartsWith("The PDF document could not be saved"));
            Assert.Equal(1, progress.Finished);
            Assert.Equal(new[] { target }, Directory.GetFileSystemEntries(folder));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }
    }
}
