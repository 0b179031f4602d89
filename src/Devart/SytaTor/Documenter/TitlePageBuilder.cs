using System;
using System.IO;
using System.Web.UI;
using DocumenterHtml2;
using DocumenterResources;
using Footer;

namespace Devart.SytaTor.Documenter
{
	/// <summary>
	/// Writes the cover page: header, logo, title and description, with the footer naming the
	/// author, the copyright and the date of creation. Empty texts are left out.
	/// </summary>
	internal class TitlePageBuilder : IElementBuilder
	{
		public ResourceLocator ResourceLocator { get; set; }

		public string Title { get; set; }

		public string Description { get; set; }

		public string TitleImage { get; set; }

		public string Header { get; set; }

		public string Author { get; set; }

		public string Style { get; set; }

		public string Copyright { get; set; }

		public string CreatedDateFormat { get; set; }

		/// <summary>
		/// Off where the footer is drawn by other means (the PDF's footer template).
		/// </summary>
		public bool ShowFooter { get; set; } = true;

		public void Build(TextWriter output)
		{
			using (HtmlTextWriter writer = HtmlWriterHelper.CreateWriter(output))
			{
				HtmlPageBuilder.WriteDocumentStart(writer, Title, Style, ResourceLocator, new string[0], new[] { "main.css" });
				HtmlWriterHelper.WriteBeginTagWithClass(writer, "div", "cover-page");
				writer.Indent++;
				WriteText(writer, "div", "cover-header", Header);
				writer.WriteBeginTag("img");
				writer.WriteAttribute("class", "cover-logo");
				writer.WriteAttribute("src", HtmlPageBuilder.GetResourceReference(ResourceLocator, ResourceType.Image, TitleImage), true);
				writer.WriteLine(HtmlTextWriter.SelfClosingTagEnd);
				WriteText(writer, "h1", "cover-title", Title);
				WriteText(writer, "div", "cover-description", Description);
				writer.Indent--;
				writer.WriteEndTag("div");
				writer.WriteLine();
				if (ShowFooter)
				{
					PageFooter footer = new PageFooter { Autor = Author, Copyright = Copyright };
					footer.SetCreated(DateTime.Now.ToString(CreatedDateFormat));
					footer.Build(writer);
				}
				HtmlPageBuilder.WriteDocumentEnd(writer);
			}
		}

		private static void WriteText(HtmlTextWriter writer, string tag, string cssClass, string text)
		{
			if (String.IsNullOrEmpty(text))
				return;
			writer.WriteBeginTag(tag);
			writer.WriteAttribute("class", cssClass);
			writer.Write(HtmlTextWriter.TagRightChar);
			writer.WriteEncodedText(text);
			writer.WriteEndTag(tag);
			writer.WriteLine();
		}
	}
}
