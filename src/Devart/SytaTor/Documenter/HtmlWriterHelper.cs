using System;
using System.IO;
using System.Web.UI;

namespace Devart.SytaTor.Documenter
{
	/// <summary>
	/// Writes the tags the HTML builders share. Opening tags end their line; callers write the
	/// matching end tags. Several names stand for one operation, as the builders call them.
	/// </summary>
	public static class HtmlWriterHelper
	{
		public static HtmlTextWriter CreateHtmlWriter(this TextWriter writer)
		{
			return new HtmlTextWriter(writer);
		}

		public static HtmlTextWriter Create(TextWriter writer)
		{
			return CreateHtmlWriter(writer);
		}

		public static HtmlTextWriter CreateWriter(TextWriter writer)
		{
			return CreateHtmlWriter(writer);
		}

		public static HtmlTextWriter ToHtmlWriter(TextWriter writer)
		{
			return CreateHtmlWriter(writer);
		}

		/// <summary>
		/// Writes the opening tag with the attributes (values encoded) and ends the line.
		/// </summary>
		public static void WriteBeginTagWithAttributes(this HtmlTextWriter writer, string tag, params Tuple<string, string>[] attributes)
		{
			writer.WriteBeginTag(tag);
			foreach (Tuple<string, string> attribute in attributes)
				writer.WriteAttribute(attribute.Item1, attribute.Item2, true);
			writer.WriteLine(HtmlTextWriter.TagRightChar);
		}

		public static void WriteBeginTagWithAttribute(HtmlTextWriter writer, string tag, string name, string value)
		{
			WriteBeginTagWithAttributes(writer, tag, Tuple.Create(name, value));
		}

		public static void WriteOpenTag(HtmlTextWriter writer, string tag, string name, string value)
		{
			WriteBeginTagWithAttribute(writer, tag, name, value);
		}

		public static void WriteBeginTagWithClass(this HtmlTextWriter writer, string tag, string cssClass)
		{
			WriteBeginTagWithAttribute(writer, tag, "class", cssClass);
		}

		public static void AddBeginTag(HtmlTextWriter writer, string tag, string cssClass)
		{
			WriteBeginTagWithClass(writer, tag, cssClass);
		}

		public static void WriteOpenTagWithClass(HtmlTextWriter writer, string tag, string cssClass)
		{
			WriteBeginTagWithClass(writer, tag, cssClass);
		}

		/// <summary>
		/// Writes an empty element with the attributes and ends the line.
		/// </summary>
		public static void WriteElement(this HtmlTextWriter writer, string tag, params Tuple<string, string>[] attributes)
		{
			writer.WriteBeginTag(tag);
			foreach (Tuple<string, string> attribute in attributes)
				writer.WriteAttribute(attribute.Item1, attribute.Item2, true);
			writer.Write(HtmlTextWriter.TagRightChar);
			writer.WriteEndTag(tag);
			writer.WriteLine();
		}

		public static void Include(this HtmlTextWriter writer, string script)
		{
			writer.WriteElement("script", Tuple.Create("type", "text/javascript"), Tuple.Create("src", script));
		}

		public static void WriteScript(HtmlTextWriter writer, string script)
		{
			Include(writer, script);
		}

		public static void Style(this HtmlTextWriter writer, string style)
		{
			writer.WriteBeginTag("link");
			writer.WriteAttribute("rel", "stylesheet");
			writer.WriteAttribute("type", "text/css");
			writer.WriteAttribute("href", style, true);
			writer.WriteLine(HtmlTextWriter.SelfClosingTagEnd);
		}

		public static void WriteStyle(HtmlTextWriter writer, string style)
		{
			Style(writer, style);
		}
	}
}
