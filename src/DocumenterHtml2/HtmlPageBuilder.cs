/*
 * Renders one complete HTML documentation page to a TextWriter. Build picks script and style lists
 * by IsExtended, writes the head, then wraps the header and the content from ContentBuilder in a
 * page-wrap div, and optionally adds a PageFooter before closing body and html. The settings all
 * come from properties set before Build is called. The static helpers turn resource names and
 * model references into paths through a ResourceLocator, falling back to the raw name when no
 * locator is set. WriteDocumentStart and WriteDocumentEnd form a pair: the first leaves the writer
 * one indent level deeper inside body, and the second undoes it.
 */
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Web.UI;

using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using DocumenterHtml;
using DocumenterResources;
using Footer;

namespace DocumenterHtml2
{
    internal class HtmlPageBuilder : IElementBuilder
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlPageBuilder"/> class.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public HtmlPageBuilder()
        {
            // Footer and actions menu are on by default; IsExtended and EnableBreadcrumbs start
            // false, so a plain page with neither must opt into them.
            ShowFooter = true;
            ShowActions = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Resolves resource and page paths; when null, every reference is written as the bare file
        /// name or model name.
        /// </summary>
        public ResourceLocator ReferenceTable { get; set; }

        public bool IsExtended { get; set; }

        public string TitleImage { get; set; }

        public string Title { get; set; }

        public string Autor { get; set; }

        public string Copyright { get; set; }

        public string FooterNote { get; set; }

        public bool EnableBreadcrumbs { get; set; }

        public string Header { get; set; }

        public string MainStyle { get; set; }

        /// <summary>
        /// Writes the body between header and footer; a null value leaves that area empty.
        /// </summary>
        public IElementBuilder ContentBuilder { get; set; }

        /// <summary>
        /// Read only when EnableBreadcrumbs is true, and then it must not be null because its
        /// Length is read directly.
        /// </summary>
        public IDocModel[] BreadcrumbPath { get; set; }

        public bool ShowFooter { get; set; }

        public bool ShowActions { get; set; }

        #endregion

        #region Utils

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ResolveImage(IHtmlImageProvider imageProvider, string image)
        {
            // Without a provider the image name is returned unchanged, so callers can use this
            // helper whether or not a provider exists.
            if (imageProvider != null)
            {
                return imageProvider.GetImage(image);
            }
            return image;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetResourceReference(ResourceLocator referenceTable, ResourceType resourceType, string reference)
        {
            if (referenceTable != null)
            {
                return referenceTable.BuildResourcePath(resourceType, reference);
            }
            return reference;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string GetDocumentLink(ResourceLocator referenceTable, IDocModel model)
        {
            // A null table makes the link just the model's Name, giving a relative reference with
            // no folder or extension added.
            if (referenceTable != null)
            {
                return referenceTable.GetModelRefPath(model);
            }
            return model.Name;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Builds the specified output.
        /// </summary>
        /// <param name="output">The output.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Build(TextWriter output)
        {
            // The using block disposes the HtmlTextWriter after the closing html tag, so
            // everything must be written inside it.
            using (HtmlTextWriter writer = HtmlWriterHelper.CreateWriter(output))
            {
                string[] styles = null;
                string[] scripts = null;
                // The extended page loads extra styles and the binding, object-page, toggle and
                // mutate scripts on top of the basic four scripts and one stylesheet.
                if (IsExtended)
                {
                    styles = new string[] { "main.css", "design.css", "icons.css", "bootstrap-toggle.css" };
                    scripts = new string[] { "jquery-1.12.0.min.js", "bootstrap.min.js", "clipboard.min.js", "main.js", "binding.js", "objectpage.js", "bootstrap-toggle.js", "mutate.events.js", "mutate.min.js" };
                }
                else
                {
                    styles = new string[] { "main.css" };
                    scripts = new string[] { "jquery-1.12.0.min.js", "bootstrap.min.js", "clipboard.min.js", "main.js" };
                }

                WriteDocumentStart(writer, Title, MainStyle, ReferenceTable, scripts, styles);

                // The footer is written after this div is closed, so it sits outside page-wrap
                // while the header and content are inside it.
                HtmlWriterHelper.WriteBeginTagWithClass(writer, "div", "page-wrap");
                writer.Indent++;
                WriteHeader(writer);
                WriteContent(writer);
                writer.WriteLine();
                writer.Indent--;
                writer.WriteEndTag("div");
                writer.WriteLine();

                if (ShowFooter)
                {
                    WriteFooter(writer);
                }

                WriteDocumentEnd(writer);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteDocumentEnd(HtmlTextWriter writer)
        {
            // Reverses the Indent++ that WriteDocumentStart leaves after opening body; calling one
            // without the other leaves the indentation unbalanced.
            writer.Indent--;
            writer.WriteEndTag("body");
            writer.WriteLine();
            writer.WriteEndTag("html");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteDocumentStart(HtmlTextWriter writer, string title, string mainStyle, ResourceLocator referenceTable, string[] scripts, string[] styles)
        {
            writer.WriteLineNoTabs("<!DOCTYPE HTML>");
            HtmlWriterHelper.WriteBeginTagWithAttribute(writer, "html", "lang", "en");
            writer.WriteFullBeginTag("head");
            writer.WriteLine();

            writer.WriteBeginTag("meta");
            writer.WriteAttribute("http-equiv", "content-type");
            writer.WriteAttribute("content", "text/html;charset=utf-8");
            writer.WriteLine(" />");

            writer.WriteFullBeginTag("title");
            // The title is HTML-encoded, so characters such as angle brackets or ampersands in it
            // appear as text.
            writer.WriteEncodedText(title);
            writer.WriteEndTag("title");
            writer.WriteLine();

            // Scripts are placed in the head before the stylesheets.
            WriteScripts(writer, referenceTable, scripts);
            WriteStyles(writer, mainStyle, referenceTable, styles);

            writer.WriteEndTag("head");
            writer.WriteLine();
            writer.WriteFullBeginTag("body");
            writer.WriteLine();
            writer.Indent++;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteHeader(HtmlTextWriter writer)
        {
            // Opens the header div and a first row; both are closed later, the row after the
            // breadcrumb and header cells and the header div at the very end of the method.
            HtmlWriterHelper.WriteBeginTagWithClass(writer, "div", "header");
            writer.Indent++;
            HtmlWriterHelper.WriteBeginTagWithClass(writer, "div", "row");
            writer.Indent++;

            if (EnableBreadcrumbs)
            {
                // The breadcrumb column takes the whole 12-column row when there is no header
                // text, and 8 columns when a 4-column header cell follows.
                HtmlWriterHelper.WriteBeginTagWithClass(writer, "div", string.IsNullOrEmpty(Header) ? "col-xs-12" : "col-xs-8");
                writer.Indent++;
                HtmlWriterHelper.WriteBeginTagWithClass(writer, "ol", "breadcrumb");
                writer.Indent++;

                // With path A, B, C: A is the first item, the loop writes B as a link, and C is
                // written as the active item; with only A, just the first item appears.
                if (BreadcrumbPath.Length != 0)
                {
                    IDocModel first = BreadcrumbPath[0];
                    // The first entry is a link on extended pages, or when its CoverPage value
                    // reports Included; otherwise it is shown as muted text with no link.
                    if (IsExtended || first.GetPropertyValue<IIncludable>("CoverPage").Included)
                    {
                        writer.WriteFullBeginTag("li");
                        writer.WriteBeginTag("a");
                        // Passing true encodes the href value, unlike the unencoded src attribute
                        // written for the title image.
                        writer.WriteAttribute("href", GetDocumentLink(ReferenceTable, first), true);
                        writer.WriteAttribute("data-mapping-enabled", "true");
                        writer.Write('>');
                        writer.WriteEncodedText(first.DisplayName);
                        writer.WriteEndTag("a");
                    }
                    else
                    {
                        writer.WriteBeginTag("li");
                        writer.WriteAttribute("class", "text-muted");
                        writer.Write('>');
                        writer.WriteEncodedText(first.DisplayName);
                    }
                    writer.WriteEndTag("li");
                    writer.WriteLine();
                }

                // Runs only for entries strictly between the first and last, so it writes nothing
                // when the path has fewer than three items.
                for (int i = 1; i < BreadcrumbPath.Length - 1; i++)
                {
                    writer.WriteFullBeginTag("li");
                    writer.WriteBeginTag("a");
                    writer.WriteAttribute("href", GetDocumentLink(ReferenceTable, BreadcrumbPath[i]), true);
                    writer.WriteAttribute("data-mapping-enabled", "true");
                    writer.Write('>');
                    writer.WriteEncodedText(BreadcrumbPath[i].DisplayName);
                    writer.WriteEndTag("a");
                    writer.WriteEndTag("li");
                    writer.WriteLine();
                }

                // The last entry is written as plain active text, never as a link, and only when
                // it differs from the first entry.
                if (BreadcrumbPath.Length > 1)
                {
                    writer.WriteBeginTag("li");
                    writer.WriteAttribute("class", "active");
                    writer.Write('>');
                    writer.WriteEncodedText(BreadcrumbPath.Last().DisplayName);
                    writer.WriteEndTag("li");
                    writer.WriteLine();
                }

                writer.Indent--;
                writer.WriteEndTag("ol");
                writer.WriteLine();
                writer.Indent--;
                writer.WriteEndTag("div");
                writer.WriteLine();
            }

            // The header cell appears when there is header text, or whenever breadcrumbs are off
            // so the row is never empty; breadcrumbs on with no header text skips it.
            if (!string.IsNullOrEmpty(Header) || !EnableBreadcrumbs)
            {
                writer.WriteBeginTag("div");
                writer.WriteAttribute("class", EnableBreadcrumbs ? "align-right col-xs-4" : "align-center col-xs-12");
                writer.Write('>');
                // Only reachable with breadcrumbs off and no header, where a single character
                // entity is written instead of leaving the centered cell empty.
                if (!EnableBreadcrumbs && string.IsNullOrEmpty(Header))
                {
                    writer.Write("&#8199;");
                }
                else
                {
                    writer.WriteEncodedText(Header);
                }
                writer.WriteEndTag("div");
                writer.WriteLine();
            }

            writer.Indent--;
            writer.WriteEndTag("div");
            writer.WriteLine();

            // Second row holds the title image, heading and optional actions menu, nested three
            // divs deep; each is closed in the sequence at the end of the method.
            HtmlWriterHelper.WriteBeginTagWithClass(writer, "div", "row");
            writer.Indent++;
            HtmlWriterHelper.WriteBeginTagWithClass(writer, "div", "title col-xs-12");
            writer.Indent++;
            writer.WriteFullBeginTag("div");
            writer.Indent++;

            writer.WriteBeginTag("img");
            writer.WriteAttribute("class", "inline-middle image-large");
            // TitleImage is resolved as an image resource; a null ReferenceTable writes it as
            // given.
            writer.WriteAttribute("src", GetResourceReference(ReferenceTable, ResourceType.Image, TitleImage));
            writer.WriteAttribute("title", Title, true);
            writer.WriteLine(" />");

            writer.WriteBeginTag("h1");
            writer.WriteAttribute("class", "inline-middle");
            writer.Write('>');
            writer.WriteEncodedText(Title);
            writer.WriteEndTag("h1");
            writer.WriteLine();

            if (ShowActions)
            {
                // Builds a dropdown button whose menu items carry fixed ids; the items link to
                // "#", so any behavior comes from the page scripts rather than from navigation.
                HtmlWriterHelper.WriteBeginTagWithClass(writer, "div", "dropdown actions-btn-wrap");
                writer.Indent++;

                writer.WriteBeginTag("button");
                writer.WriteAttribute("type", "button");
                writer.WriteAttribute("class", "btn btn-default actions-btn");
                writer.WriteAttribute("data-toggle", "dropdown");
                writer.Write('>');
                writer.WriteBeginTag("span");
                writer.WriteAttribute("class", "icon-actions icon-small actions-btn-span");
                writer.Write('>');
                writer.WriteEndTag("span");
                writer.WriteEndTag("button");
                writer.WriteLine();

                HtmlWriterHelper.WriteBeginTagWithClass(writer, "ul", "dropdown-menu dropdown-menu-right");
                writer.Indent++;
                WriteActionItem(writer, "CollapseAll", DocumenterSR.CollapseAll);
                WriteActionItem(writer, "ExpandAll", DocumenterSR.ExpandAll);
                // Include and exclude actions, with a divider before them, are offered only on
                // extended pages.
                if (IsExtended)
                {
                    writer.WriteBeginTag("li");
                    writer.WriteAttribute("class", "divider");
                    writer.Write('>');
                    writer.WriteEndTag("li");
                    writer.WriteLine();
                    WriteActionItem(writer, "IncludeAll", DocumenterSR.IncludeAll);
                    WriteActionItem(writer, "ExcludeAll", DocumenterSR.ExcludeAll);
                }
                writer.Indent--;
                writer.WriteEndTag("ul");
                writer.WriteLine();

                writer.Indent--;
                writer.WriteEndTag("div");
                writer.WriteLine();
            }

            // Closes, in order, the inner title div, the title column, the second row and finally
            // the header div opened at the start.
            writer.Indent--;
            writer.WriteEndTag("div");
            writer.WriteLine();
            writer.Indent--;
            writer.WriteEndTag("div");
            writer.WriteLine();
            writer.Indent--;
            writer.WriteEndTag("div");
            writer.WriteLine();
            writer.Indent--;
            writer.WriteEndTag("div");
            writer.WriteLine();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteContent(HtmlTextWriter writer)
        {
            if (ContentBuilder != null)
            {
                ContentBuilder.Build(writer);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void WriteFooter(HtmlTextWriter writer)
        {
            PageFooter footer = new PageFooter() { Autor = Autor, Copyright = Copyright };
            footer.SetCreated(FooterNote);
            footer.Build(writer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteScripts(HtmlTextWriter writer, ResourceLocator referenceTable, string[] scripts)
        {
            // Each script name is resolved separately, so a null ReferenceTable leaves all of them
            // as bare file names.
            foreach (string script in scripts)
            {
                string reference = GetResourceReference(referenceTable, ResourceType.Script, script);
                HtmlWriterHelper.WriteScript(writer, reference);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteStyles(HtmlTextWriter writer, string mainStyle, ResourceLocator referenceTable, string[] styles)
        {
            // MainStyle is always written first, ahead of the fixed style list, and it is written
            // even when the list already contains a stylesheet.
            HtmlWriterHelper.WriteStyle(writer, GetResourceReference(referenceTable, ResourceType.Style, mainStyle));
            foreach (string style in styles)
            {
                HtmlWriterHelper.WriteStyle(writer, GetResourceReference(referenceTable, ResourceType.Style, style));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void WriteActionItem(HtmlTextWriter writer, string id, string text)
        {
            // The li tag is opened without attributes, so its closing bracket is written by hand
            // before the anchor.
            writer.WriteBeginTag("li");
            writer.Write('>');
            writer.WriteBeginTag("a");
            writer.WriteAttribute("id", id);
            writer.WriteAttribute("href", "#");
            writer.Write('>');
            // The label is encoded, so localized text from the resource strings can contain any
            // characters.
            writer.WriteEncodedText(text);
            writer.WriteEndTag("a");
            writer.WriteEndTag("li");
            writer.WriteLine();
        }

        #endregion
    }
}
