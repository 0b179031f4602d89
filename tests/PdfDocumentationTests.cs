using System;
using System.Collections.Generic;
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

        private static IEnumerable<Tuple<string, PdfOutline>> Bookmarks(PdfOutlineCollection outlines, string parent)
        {
            foreach (PdfOutline outline in outlines)
            {
                string path = parent + outline.Title;
                yield return Tuple.Create(path, outline);
                foreach (Tuple<string, PdfOutline> child in Bookmarks(outline.Outlines, path + "/"))
                    yield return child;
            }
        }

        [Fact]
        public void GenerateWritesOnePdfWithAPagePerObjectAndBookmarksFollowingTheTree()
        {
            Generate(Path.Combine(folder, "shop.pdf"));

            Assert.Equal(new[] { "shop.pdf" }, Directory.GetFileSystemEntries(folder).Select(Path.GetFileName));
            Assert.Equal(new[] { DocumenterSR.Generating, "SAMPLE is being generated" }, progress.Messages.Take(2));
            Assert.Equal(1, progress.Finished);
            using (PdfDocument pdf = PdfReader.Open(Path.Combine(folder, "shop.pdf"), PdfDocumentOpenMode.Import))
            {
                var bookmarks = Bookmarks(pdf.Outlines, "").ToDictionary(b => b.Item1, b => b.Item2);
                string[] objects = { "Shop documentation", "SAMPLE", "SAMPLE/SystemDatabases", "SAMPLE/UserDatabases", "SAMPLE/UserDatabases/Shop",
                    "SAMPLE/UserDatabases/Shop/Tables", "SAMPLE/UserDatabases/Shop/Tables/dbo.Customer", "SAMPLE/UserDatabases/Shop/Tables/dbo.Order",
                    "SAMPLE/UserDatabases/Shop/Views" };

                Assert.Equal(new[] { "Shop documentation", "SAMPLE" }, pdf.Outlines.Select(o => o.Title));
                Assert.All(objects, o => Assert.True(bookmarks.ContainsKey(o), o + " is not a bookmark"));
                Assert.DoesNotContain(bookmarks.Keys, k => k.EndsWith("dbo.Archive"));
                Assert.Equal(objects.Length, objects.Select(o => bookmarks[o].DestinationPage).Distinct().Count());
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
