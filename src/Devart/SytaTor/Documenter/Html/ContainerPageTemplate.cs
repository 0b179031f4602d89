/*
 * Writes a two-frame HTML container page: a 280-pixel left frame named "TREE" loaded from
 * TreeSource, and a right frame filling the rest, loaded from DataSource under DataFrameName. The
 * four properties must be set before Build, which writes the doctype, the html element with a
 * fixed background, the head with the encoded title, and the frameset.
 */
using System.Web.UI;
using System.IO;

namespace Devart.SytaTor.Documenter.Html
{
    public class ContainerPageTemplate : IElementBuilder
    {
        private string title;
        private string mainUrl;
        private string dataFrameName;
        private string treeUrl;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// DataSource is stored in the mainUrl field.
        /// </summary>
        public string DataSource
        {
            get { return mainUrl; }
            set { mainUrl = value; }
        }

        public string DataFrameName
        {
            get
            {
                return dataFrameName;
            }
            set
            {
                dataFrameName = value;
            }
        }

        public string TreeSource
        {
            get { return treeUrl; }
            set { treeUrl = value; }
        }

        public void Build(TextWriter writer)
        {
            using (HtmlTextWriter hwriter = HtmlWriterHelper.ToHtmlWriter(writer))
            {
                hwriter.WriteLineNoTabs("<!DOCTYPE HTML>");
                hwriter.WriteBeginTag("html");
                hwriter.WriteAttribute("lang", "en");
                hwriter.WriteAttribute("style", "background-color: #f0f0f0");
                hwriter.WriteLine('>');

                // head
                hwriter.WriteFullBeginTag("head");
                hwriter.WriteFullBeginTag("title");
                // The title is HTML-encoded, unlike the frame attribute values below.
                hwriter.WriteEncodedText(Title);
                hwriter.WriteEndTag("title");
                hwriter.WriteEndTag("head");
                hwriter.WriteLine();

                // frameset
                HtmlWriterHelper.WriteOpenTag(hwriter, "frameset", "cols", "280,*");
                hwriter.Indent++;
                this.RenderFrame(hwriter, TreeSource, 5, "TREE");
                this.RenderFrame(hwriter, DataSource, 10, DataFrameName);
                hwriter.Indent--;
                hwriter.WriteEndTag("frameset");

                hwriter.WriteEndTag("html");
            }
        }

        /// <summary>
        /// src and name are written through the two-argument WriteAttribute, which puts the value
        /// in as given without encoding. The margin sets both marginwidth and marginheight, and the
        /// frame border is always off.
        /// </summary>
        private void RenderFrame(HtmlTextWriter hwriter, string src, int margin, string name)
        {
            hwriter.WriteBeginTag("frame");
            hwriter.WriteAttribute("src", src);
            hwriter.WriteAttribute("marginwidth", margin.ToString());
            hwriter.WriteAttribute("marginheight", margin.ToString());
            hwriter.WriteAttribute("frameborder", "0");
            hwriter.WriteAttribute("name", name);
            hwriter.Write(HtmlTextWriter.TagRightChar);
            hwriter.WriteEndTag("frame");
            hwriter.WriteLine();
        }

    }
}
