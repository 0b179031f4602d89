using System.Web.UI;
using System.IO;
using Devart.SytaTor.Documenter;
using DocumenterHtml2;
using DocumenterResources;

namespace Footer
{
    class PageFooter : IElementBuilder
    {
        private string autor;
        private string copyright;
        private string date;

        public string Autor { get { return autor; } set { autor = value; } }
        public string Copyright { get { return copyright; } set { copyright = value; } }

        public string GetCreated()
        {
            return date;
        }

        public void SetCreated(string value)
        {
            date = value;
        }

        public void Build(TextWriter writer)
        {
            using (HtmlTextWriter htmlWriter = HtmlWriterHelper.ToHtmlWriter(writer))
            {
                // div
                HtmlWriterHelper.WriteOpenTagWithClass(htmlWriter, "div", "footer");

                htmlWriter.Indent++;

                // left div
                htmlWriter.WriteBeginTag("div");
                htmlWriter.WriteAttribute("class", "col-xs-4");
                htmlWriter.Write('>');
                htmlWriter.WriteEncodedText("Author: ");
                // A literal non-breaking space keeps the label and the value apart, since the
                // encoded label's trailing space could collapse.
                htmlWriter.Write("&nbsp;");
                htmlWriter.WriteEncodedText(Autor);
                htmlWriter.WriteEndTag("div");
                htmlWriter.WriteLine();

                // center div
                htmlWriter.WriteBeginTag("div");
                htmlWriter.WriteAttribute("class", "col-xs-4 align-center");
                htmlWriter.Write('>');
                htmlWriter.WriteEncodedText(this.Copyright);
                htmlWriter.WriteEndTag("div");
                htmlWriter.WriteLine();

                // right div
                htmlWriter.WriteBeginTag("div");
                htmlWriter.WriteAttribute("class", "col-xs-4 align-right");
                htmlWriter.Write('>');
                htmlWriter.WriteEncodedText("Created: ");
                htmlWriter.Write("&nbsp;");
                htmlWriter.WriteEncodedText(this.GetCreated());
                htmlWriter.WriteEndTag("div");
                htmlWriter.WriteLine();

                htmlWriter.Indent--;
                htmlWriter.WriteEndTag("div");
                htmlWriter.WriteLine();
            }
        }


        public void WritePage(TextWriter writer, string css, ResourceLocator context)
        {
            using (HtmlTextWriter htmlWriter = HtmlWriterHelper.ToHtmlWriter(writer))
            {

                string[] stylesheets = new string[] 
                { "main.css" };

                // The document start is written before Build and the end after it, so the footer
                // fragment lands inside the page body.
                HtmlPageBuilder.WriteDocumentStart(htmlWriter, "footer", css, context, new string[0], stylesheets);
                this.Build(htmlWriter);
                HtmlPageBuilder.WriteDocumentEnd(htmlWriter);
            }
        }
    }
}
