/*
 * Renders a tree of documentation models into one PDF file. Each included model is first written
 * as an HTML page into a temporary folder beside the output file, and EvoPdf then converts each
 * page. Generate drives the whole run: it copies the HTML assets, gives every included model a
 * file reference so cross-page links can resolve, writes a shared footer page, and renders the
 * start page and each model page. It then points the recorded internal links at the PDF pages they
 * name and saves the file. The PDF document, the page map, the link list and the footer flag are
 * instance fields that fill up as pages are added, so the reference pass must finish before any
 * page is written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Repository;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using EvoPdf;
using DocumenterHtml2;
using DocumentUtilities;
using Footer;
using ResourceLocators;

namespace DocumentationExport
{
    internal class DocumentationGenerator : DocumentGeneratorBase
    {
        /// <summary>
        /// Resolves the image provider for each run and is handed to every HtmlModelRenderer.
        /// </summary>
        private IIocContainer container;

        /// <summary>
        /// Set by Generate to a ".temp" folder next to the output file; every HTML page and
        /// footer.html are written here and read back by AddPdfPage.
        /// </summary>
        private string tempDirectory;

        /// <summary>
        /// Created lazily by the first AddPdfPage call, so it stays null until some page has been
        /// rendered.
        /// </summary>
        private Document pdfDocument;

        /// <summary>
        /// Ensures the footer template is attached to the PDF only once, on the first page added.
        /// </summary>
        private bool footerAdded;

        private string documentationPath;

        private PathResourceLocator resourceLocator;

        private IHtmlImageProvider imageProvider;

        private string tempFolderName = ".temp";

        /// <summary>
        /// Maps each model's reference path, as the resource locator reports it, to the PDF page
        /// that model starts on; link targets are resolved against these keys.
        /// </summary>
        private Dictionary<string, PdfPage> pagesByPath = 
            new Dictionary<string, PdfPage>();

        /// <summary>
        /// Internal links found while converting pages; their destinations are fixed up only after
        /// every page exists, because a link may point to a page rendered later.
        /// </summary>
        private List<PdfLinkEntry> pdfLinks = 
            new List<PdfLinkEntry>();

        public DocumentationGenerator(IIocContainer container)
        {
            this.container = container;
        }

        public string GetDocumentationPath()
        {
            return documentationPath;
        }

        public void SetDocumentationPath(string path)
        {
            documentationPath = path;
        }

        private PathResourceLocator GetResourceLocator()
        {
            return resourceLocator;
        }

        private void SetResourceLocator(PathResourceLocator locator)
        {
            resourceLocator = locator;
        }

        private IHtmlImageProvider GetImageProvider()
        {
            return imageProvider;
        }

        private void SetImageProvider(IHtmlImageProvider provider)
        {
            imageProvider = provider;
        }

        /// <summary>
        /// Runs Generate on a thread-pool task; GenerationJob carries the arguments into the task.
        /// Errors and cancellation are reported through progress rather than through the returned
        /// task.
        /// </summary>
        public Task GenerateAsync(IDocModel rootModel, IProgress progress)
        {
            GenerationJob job = new GenerationJob();
            job.owner = this;
            job.rootModel = rootModel;
            job.progress = progress;
            return Task.Factory.StartNew(new Action(job.Run));
        }

        /// <summary>
        /// PdfDocumentException, DocumenterException and cancellation are reported through
        /// progress.SetMessage; any other exception propagates. FinishProgress runs in every case.
        /// </summary>
        public void Generate(IDocModel rootModel, IProgress progress)
        {
            progress.StartProgress(DocumenterSR.Generating);
            try
            {
                GenerationModel coverPage =
                    DocModelExtensions.GetPropertyValue<GenerationModel>(
                        rootModel, "CoverPage");
                SetImageProvider(
                    container.Resolve<IHtmlImageProvider>(
                        new object[0]));
                if (!FileUtils.IsFileOrFolderPathValid(
                    GetDocumentationPath()))
                {
                    throw new DocumenterException(
                        DocumenterSR.ErrorDocumentationPathInvalid);
                }
                // The temp folder sits in the output file's directory, e.g. output C:\docs\db.pdf
                // gives C:\docs\.temp.
                string directoryName =
                    Path.GetDirectoryName(GetDocumentationPath());
                tempDirectory =
                    Path.Combine(directoryName, tempFolderName);
                if (!Directory.Exists(tempDirectory))
                {
                    Directory.CreateDirectory(tempDirectory);
                }
                // Copies the "Html" folder found next to the executing assembly into the temp
                // folder, overwriting existing files, so pages can reference its styles and images
                // by relative path.
                DocumentHelpers.CopyDirectory(
                    Path.Combine(
                        Path.GetDirectoryName(
                            Assembly.GetExecutingAssembly().Location), "Html"),
                    tempDirectory, true);
                // The logo is copied into the temp images folder because the start page refers to
                // it by file name only. The default logo is skipped, since it is assumed to
                // already be among the copied Html assets.
                if (coverPage.TitleImage !=
                        GenerationModel.ProjectLogoDefault &&
                        File.Exists(coverPage.TitleImage))
                {
                    File.Copy(coverPage.TitleImage,
                        Path.Combine(tempDirectory, "images",
                            Path.GetFileName(coverPage.TitleImage)), true);
                }
                SetResourceLocator(new PathResourceLocator());
                // Relative references in the rendered pages are resolved against the temp folder
                // as a file URI.
                GetResourceLocator().BasePath =
                    new Uri(tempDirectory).ToString();
                // References to both the root model and the cover model resolve to startpage.html;
                // string.Format with no arguments leaves the name unchanged.
                GetResourceLocator().RegisterRef(rootModel,
                    string.Format("startpage.html", new object[0]));
                GetResourceLocator().RegisterRef(coverPage,
                    string.Format("startpage.html", new object[0]));
                IEnumerable<IDocModel> servers =
                    DocModelExtensions.GetMemberValue<IEnumerable<IDocModel>>(
                        rootModel, "Servers");
                // CountModels sets MaxValue before any CurrentValue increments, so the progress
                // range is known when generation begins.
                progress.CurrentValue = 0;
                progress.StartValue = 0;
                CountModels(servers, coverPage, progress);
                // First pass: registers a file name for every included server and its descendants
                // before any page is rendered, so each page can link to pages not yet written.
                foreach (DocModel server in servers)
                {
                    progress.CancellationToken.ThrowIfCancellationRequested();
                    if (server.Included)
                    {
                        RegisterModelRef(server, coverPage, progress);
                        DocumentHelpers.VisitDocModels(server, coverPage,
                            progress,
                            new DocumentHelpers.DocModelVisitor(
                                RegisterModelRef));
                    }
                }
                // footer.html must exist before the first AddPdfPage call, because that call
                // builds the PDF footer template from this file.
                using (StreamWriter streamWriter =
                    File.CreateText(Path.Combine(tempDirectory, "footer.html")))
                {
                    PageFooter footer = new PageFooter();
                    footer.Autor = coverPage.Author;
                    footer.Copyright = coverPage.Copyright;
                    footer.SetCreated(
                        DateTime.Now.ToString(coverPage.CreatedDateFormat));
                    footer.WritePage(streamWriter,
                        coverPage.Style, GetResourceLocator());
                }
                if (coverPage.Included)
                {
                    WriteStartPage(coverPage);
                }
                // Second pass: renders each included server and every model visited beneath it, in
                // the same order as the reference pass.
                foreach (DocModel server in servers)
                {
                    progress.CancellationToken.ThrowIfCancellationRequested();
                    if (server.Included)
                    {
                        GenerateModel(server, coverPage, progress);
                        DocumentHelpers.VisitDocModels(server, coverPage,
                            progress,
                            new DocumentHelpers.DocModelVisitor(
                                GenerateModel));
                    }
                }
                // Links whose href matches a registered page path are retargeted to that page;
                // unmatched links keep their initial destination, the page they were found on.
                foreach (PdfLinkEntry link in pdfLinks)
                {
                    if (pagesByPath.TryGetValue(link.GetDestinationKey(),
                            out var page))
                    {
                        link.GetLinkElement().LinkDestination.DestPage = page;
                    }
                }
                // The temp folder is removed before saving; the PDF content was already read from
                // the HTML files during conversion.
                Directory.Delete(tempDirectory, true);
                pdfDocument.Save(GetDocumentationPath());
            }
            catch (PdfDocumentException pdfException)
            {
                progress.SetMessage(pdfException);
            }
            catch (DocumenterException documenterException)
            {
                progress.SetMessage(documenterException);
            }
            catch (Exception ex) when (ex is TaskCanceledException ||
                ex is OperationCanceledException)
            {
                progress.SetMessage(ex);
            }
            finally
            {
                progress.FinishProgress();
            }
        }

        /// <summary>
        /// Resets MaxValue and adds one for every model the visitor reaches under each included
        /// server; excluded servers add nothing.
        /// </summary>
        private void CountModels(IEnumerable<IDocModel> servers, GenerationModel generationModel, IProgress progress)
        {
            progress.MaxValue = 0;
            foreach (IDocModel server in servers)
            {
                if (((DocModel)server).Included)
                {
                    DocumentHelpers.VisitDocModels(
                        (DocModel)server, generationModel, progress,
                        new DocumentHelpers.DocModelVisitor(IncrementMaxValue));
                }
            }
        }

        private void IncrementMaxValue(
            DocModel model,
            GenerationModel generationModel,
            IProgress progress)
        {
            progress.MaxValue++;
        }

        /// <summary>
        /// A model named "Orders" is registered under the reference "Orders.html", the same name
        /// CreateModelWriter uses when the page is written.
        /// </summary>
        private void RegisterModelRef(
            DocModel model, GenerationModel generationModel, IProgress progress)
        {
            GetResourceLocator().RegisterRef(model, GetModelFileName(model));
        }

        /// <summary>
        /// Advances progress by one and reports the model's display name before rendering its page.
        /// </summary>
        private void GenerateModel(
            DocModel model, GenerationModel generationModel,
            IProgress progress)
        {
            progress.CurrentValue++;
            progress.SetMessage($"{model.DisplayName} is being generated");
            WriteModelPage(model, generationModel);
        }

        /// <summary>
        /// Writes the model's HTML page without header, links, actions or footer, since the PDF
        /// adds its own footer from footer.html. The finished file is then converted into a PDF
        /// page.
        /// </summary>
        private void WriteModelPage(
            DocModel model, GenerationModel generationModel)
        {
            using (StreamWriter streamWriter = CreateModelWriter(model, tempDirectory))
            {
                HtmlModelRenderer modelRenderer =
                    new HtmlModelRenderer(container);
                modelRenderer.ImageProvider = GetImageProvider();
                modelRenderer.ResourceLocator = GetResourceLocator();
                modelRenderer.Model = model;
                modelRenderer.RenderLinks = false;
                modelRenderer.RenderHeader = false;
                HtmlPageBuilder pageBuilder =
                    new HtmlPageBuilder();
                pageBuilder.ReferenceTable = GetResourceLocator();
                pageBuilder.ShowFooter = false;
                pageBuilder.Autor = generationModel.Author;
                pageBuilder.Copyright = generationModel.Copyright;
                pageBuilder.ShowActions = false;
                pageBuilder.FooterNote =
                    DateTime.Now.ToString(generationModel.CreatedDateFormat);
                pageBuilder.Title = model.DisplayName;
                pageBuilder.TitleImage =
                    GetImageProvider().GetImage(model.ObjectType);
                pageBuilder.EnableBreadcrumbs = generationModel.EnableBreadcrumbs;
                pageBuilder.Header = generationModel.Header;
                pageBuilder.MainStyle = generationModel.Style;
                // The breadcrumb path comes from the model's place in the tree and is shown only
                // when the cover model enables breadcrumbs.
                pageBuilder.BreadcrumbPath = DocumentHelpers.GetDocModelPath(model);
                pageBuilder.ContentBuilder = modelRenderer;
                pageBuilder.Build(streamWriter);
            }
            AddPdfPage(model);
        }

        /// <summary>
        /// Reads the model's HTML file back from the temp folder, converts it onto a newly added
        /// PDF page, and records that page and any mapped links. The file name must match the one
        /// CreateModelWriter used, or the read fails.
        /// </summary>
        private void AddPdfPage(DocModel model)
        {
            bool isCoverPage = model is GenerationModel;
            string htmlPath =
                Path.Combine(tempDirectory,
                    DocumentHelpers.SanitizeFileName(model.Name) + ".html");
            if (pdfDocument == null)
            {
                pdfDocument = new Document();
                pdfDocument.ViewerPreferences.PageMode =
                    ViewerPageMode.UseOutlines;
                pdfDocument.LicenseKey =
                    "YOUR_EVOPDF_LICENSE_KEY";
            }
            PdfPage pdfPage = pdfDocument.AddPage();
            // Bottom margin is zero because the 30-point footer template reserves the bottom space
            // instead.
            pdfPage.Margins.Top = 20f;
            pdfPage.Margins.Left = 20f;
            pdfPage.Margins.Right = 20f;
            pdfPage.Margins.Bottom = 0f;
            // The page is stored under the model's reference path so link hrefs with the same
            // value can be pointed to it later.
            pagesByPath[GetResourceLocator().GetModelRefPath(model)] = pdfPage;
            Uri baseUri = new Uri(tempDirectory, UriKind.Absolute);
            if (!footerAdded)
            {
                pdfDocument.AddFooterTemplate(30f);
                HtmlToPdfElement footerElement =
                    new HtmlToPdfElement(
                        Path.Combine(tempDirectory, "footer.html"));
                footerElement.FitHeight = true;
                pdfDocument.Footer.AddElement(footerElement);
                footerAdded = true;
            }
            // HTML is converted from its text, with the temp folder as base URI so relative asset
            // paths resolve.
            HtmlToPdfElement pageElement =
                new HtmlToPdfElement(0f, 0f,
                    File.ReadAllText(htmlPath),
                    baseUri.ToString());
            pageElement.ConversionDelay = 0;
            // The cover page is rendered with a fixed HTML viewer size; other pages get bottom
            // spacing above the footer instead.
            if (isCoverPage)
            {
                pageElement.HtmlViewerHeight = 1485;
                pageElement.HtmlViewerWidth = 1050;
            }
            else
            {
                pageElement.BottomSpacing = 10f;
            }
            // Table rows are kept whole rather than split across PDF pages.
            pageElement.AvoidHtmlElementsBreakSelectors =
                new string[1] { "tr" };
            // Automatic bookmarks, together with the UseOutlines page mode set earlier, make the
            // viewer open with the outline panel.
            pageElement.PdfBookmarkOptions.AutoBookmarksEnabled = true;
            pdfPage.AddElement(pageElement);
            // For each HTML element the converter reports as mapped, an internal link is placed
            // over its first rectangle. Its destination starts as the current page and is replaced
            // later by the href lookup.
            foreach (HtmlElementMapping htmlElementsMappingResult in
                     pageElement.HtmlElementsMappingOptions
                         .HtmlElementsMappingResult)
            {
                RectangleF rectangle =
                    htmlElementsMappingResult.PdfRectangles[0].Rectangle;
                ExplicitDestination destination =
                    new ExplicitDestination(pdfPage);
                InternalLinkElement internalLinkElement =
                    new InternalLinkElement(rectangle, destination);
                PdfLinkEntry linkEntry = new PdfLinkEntry();
                linkEntry.SetLinkElement(internalLinkElement);
                linkEntry.SetDestinationKey(
                    htmlElementsMappingResult.HtmlElementAttributes["href"]);
                pdfLinks.Add(linkEntry);
                // The link goes on the page holding the element's first rectangle, which may be a
                // later page than pdfPage when the HTML flows over several pages.
                htmlElementsMappingResult.PdfRectangles[0].PdfPage
                    .AddElement(internalLinkElement);
            }
        }

        /// <summary>
        /// Writes the title page with only the logo's file name, which resolves against the images
        /// copied into the temp folder, then converts it like any other page.
        /// </summary>
        private void WriteStartPage(GenerationModel generationModel)
        {
            using (StreamWriter streamWriter = CreateModelWriter(generationModel, tempDirectory))
            {
                TitlePageBuilder titlePageBuilder =
                    new TitlePageBuilder();
                titlePageBuilder.ResourceLocator = GetResourceLocator();
                titlePageBuilder.Title = generationModel.Title;
                titlePageBuilder.Description = generationModel.Description;
                titlePageBuilder.ShowFooter = false;
                titlePageBuilder.TitleImage = Path.GetFileName(generationModel.TitleImage);
                titlePageBuilder.Header = generationModel.Header;
                titlePageBuilder.Author = generationModel.Author;
                titlePageBuilder.Style = generationModel.Style;
                titlePageBuilder.Copyright = generationModel.Copyright;
                titlePageBuilder.CreatedDateFormat = generationModel.CreatedDateFormat;
                titlePageBuilder.Build(streamWriter);
            }
            AddPdfPage(generationModel);
        }

        private string GetModelFileName(DocModel model)
        {
            return DocumentHelpers.SanitizeFileName(model.Name) + ".html";
        }

        /// <summary>
        /// Uses the same sanitized-name rule as GetModelFileName and AddPdfPage, so the written
        /// file, its registered reference and the file read back all agree.
        /// </summary>
        private StreamWriter CreateModelWriter(DocModel model, string directory)
        {
            return File.CreateText(Path.Combine(directory,
                DocumentHelpers.SanitizeFileName(model.Name) + ".html"));
        }

        /// <summary>
        /// Pairs a placed PDF link with the href it came from, so the link can be pointed at the
        /// right page once all pages exist.
        /// </summary>
        private class PdfLinkEntry
        {
            private string destinationKey;

            private InternalLinkElement linkElement;

            public string GetDestinationKey()
            {
                return destinationKey;
            }

            public void SetDestinationKey(string key)
            {
                destinationKey = key;
            }

            public InternalLinkElement GetLinkElement()
            {
                return linkElement;
            }

            public void SetLinkElement(InternalLinkElement element)
            {
                linkElement = element;
            }
        }

        /// <summary>
        /// Holds the arguments for GenerateAsync so Run can call Generate with no parameters on the
        /// task.
        /// </summary>
        private sealed class GenerationJob
        {
            public IDocModel rootModel;

            public IProgress progress;

            public DocumentationGenerator owner;

            internal void Run()
            {
                owner.Generate(rootModel, progress);
            }
        }

        /// <summary>
        /// Has the same parameter list as the visitor callbacks IncrementMaxValue, RegisterModelRef
        /// and GenerateModel.
        /// </summary>
        private delegate void ModelProgressCallback(
            DocModel docModel,
            GenerationModel generationModel,
            IProgress progress);
    }
}
