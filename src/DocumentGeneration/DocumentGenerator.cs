/*
 * Runs one documentation job for a design document. It disables the document's view, then
 * validates each selected database model. Next it has the describer gather the descriptions and
 * picks an HTML or export generator by the chosen file format. It works out the output path,
 * adding a timestamp if asked, then generates and optionally opens the result. Cancellation is
 * checked between stages, and the view is enabled again however the job ends.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using DocFileFormat = Devart.SytaTor.Documenter.FileFormat;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.LanguageService;
using Devart.SytaTor.Repository;
using Devart.Shell;
using DocumentUtilities;
using HtmlDocumentationGenerator = global::DocumentationGenerator;

namespace DocumentGeneration {
    internal class DocumentGenerator {
        /// <summary>
        /// Resolves DocModelUtils for validation and is handed to whichever generator is built.
        /// </summary>
        private Devart.Shell.IIocContainer iocContainer;

        public DocumentGenerator(Devart.Shell.IIocContainer iocContainer) {
            this.iocContainer = iocContainer;
        }

        public async System.Threading.Tasks.Task GenerateAsync(DocumenterHost.DesignDocument document, DatabaseDocumentation.DatabaseDocumenter describer, IProgress progress) {
            try {
                try {
                    document.GetView().SetEnabled(false);

                    var databases = DocModelUtils.GetDatabasesForDocumentation(document.Model);

                    var utils = iocContainer.Resolve<DocModelUtils>();

                    // The first invalid model stops the job with its validation message before any
                    // describing starts.
                    foreach (var database in databases) {
                        string message;
                        if (!utils.IsValidDocModel(database, out message))
                            throw new Devart.Shell.MessageException(message);
                    }

                    await describer.DescribeAsync(databases.ToArray(), document.GetIncludedSection(), progress);

                    // The describer and generator both take the same progress, so its token can
                    // stop the job between stages as well as inside them.
                    progress.CancellationToken.ThrowIfCancellationRequested();

                    DocumentGeneratorBase generator = null;
                    if (document.Properties.GetOptions().FileFormat == DocFileFormat.Html)
                        generator = new HtmlDocumentationGenerator(this.iocContainer);
                    else
                        generator = new DocumentationExport.DocumentationGenerator(this.iocContainer);
                    generator.SetDocumentationPath(document.Properties.GetOptions().FileName);
                    // With AppendTimestamp set, HTML appends the stamp to the whole name, since
                    // its output is a folder. Other formats insert it before the extension, so a
                    // file name such as db.pdf in folder docs becomes docs, the separator, db, the
                    // "_yyyy-MM-dd_HH-mm-ss" stamp and then .pdf.
                    if (document.Properties.GetOptions().AppendTimestamp && !String.IsNullOrEmpty(generator.GetDocumentationPath())) {
                        if (document.Properties.GetOptions().FileFormat == DocFileFormat.Html)
                            generator.SetDocumentationPath(document.Properties.GetOptions().FileName + DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture));
                        else {
                            if (String.IsNullOrEmpty(document.Properties.GetOptions().FileName)) {
                                generator.SetDocumentationPath(null);
                            }
                            else {
                                // The placeholders are in the order directory {0}, separator {4},
                                // name {1}, stamp {2}, extension {3}.
                                generator.SetDocumentationPath(String.Format("{0}{4}{1}{2}{3}",
                                Path.GetDirectoryName(document.Properties.GetOptions().FileName),
                                Path.GetFileNameWithoutExtension(document.Properties.GetOptions().FileName),
                                DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture),
                                Path.GetExtension(document.Properties.GetOptions().FileName), Path.DirectorySeparatorChar));
                            }
                        }
                    }
                    progress.CancellationToken.ThrowIfCancellationRequested();
                    try {
                        await generator.GenerateAsync(document.Model, progress);
                    }
                    finally {
                        // The progress display is reset whether generation succeeds, fails or is
                        // cancelled.
                        progress.StartProgress(string.Empty);
                        progress.FinishProgress();
                    }

                    progress.CancellationToken.ThrowIfCancellationRequested();

                    if (document.Properties.GetOptions().OpenAfterGeneration) {
                        // An existing HTML output folder is opened at its main.html page. Any
                        // other path, including an HTML path that is not a folder, is opened as it
                        // stands.
                        if (document.Properties.GetOptions().FileFormat == DocFileFormat.Html &&
                            Directory.Exists(generator.GetDocumentationPath()))
                            OpenFile(Path.Combine(generator.GetDocumentationPath(), "main.html"));
                        else
                            OpenFile(Path.Combine(generator.GetDocumentationPath()));
                    }
                }
                catch (OperationCanceledException ex) {
                    // The cancellation is reported to progress, then rethrown so the caller still
                    // sees it.
                    progress.SetMessage(ex);
                    throw;
                }
            }
            finally {
                // This runs on every outcome, including a validation failure, so the view is never
                // left disabled.
                document.GetView().SetEnabled(true);
            }
        }

        /// <summary>
        /// Opens the path with the shell's default handler, its link opener: Mono's Process starts
        /// no document by its type. The opener shows a failure to start itself.
        /// </summary>
        private void OpenFile(string path) {
            Devart.Shell.Common.Utils.MiscUtils.OpenLinkNewWindow(Devart.Shell.ServiceManager.Shell.ProductInfo, path, null);
        }

    }
}
