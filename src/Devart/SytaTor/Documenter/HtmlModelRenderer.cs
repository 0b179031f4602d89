using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.UI;
using CodeHighlighting;
using Devart.Shell;
using DocumenterHtml;
using DocumenterHtml2;
using DocumenterResources;
using SqlSnippets;

namespace Devart.SytaTor.Documenter
{
	/// <summary>
	/// Writes the content of a model's page: a table of its visible properties, then one section
	/// per visible member, presented by its presentation type and value: SQL coloured with a copy
	/// button, code signatures, name and value tables, tables of member models, or lists linking
	/// to the members' pages. Hidden and excluded entries are left out.
	/// </summary>
	internal class HtmlModelRenderer : IElementBuilder
	{
		private readonly IIocContainer container;

		public HtmlModelRenderer(IIocContainer container)
		{
			this.container = container;
		}

		public DocModel Model { get; set; }

		public IHtmlImageProvider ImageProvider { get; set; }

		public ResourceLocator ResourceLocator { get; set; }

		/// <summary>
		/// Turned off by the PDF generator. This renderer writes no header of its own, and its only
		/// links go to model pages, which the PDF keeps as internal links, so neither changes the output.
		/// </summary>
		public bool RenderLinks { get; set; }

		public bool RenderHeader { get; set; }

		public void Build(TextWriter textWriter)
		{
			using (HtmlTextWriter writer = HtmlWriterHelper.Create(textWriter))
			{
				HtmlWriterHelper.AddBeginTag(writer, "div", "content");
				writer.Indent++;
				IProperty[] properties = Model.Properties.Where(IsShown).ToArray();
				if (properties.Length > 0)
					WriteSection(writer, DocumenterSR.Properties, () => WritePropertyTable(writer, properties));
				foreach (IProperty member in Model.Members.Where(m => IsShown(m) && IsIncluded(m.Value)))
					WriteMember(writer, member);
				writer.Indent--;
				writer.WriteEndTag("div");
				writer.WriteLine();
			}
		}

		private void WriteMember(HtmlTextWriter writer, IProperty member)
		{
			object value = member.Value;
			IEnumerable<IDocModel> models = value as IEnumerable<IDocModel>;
			switch (member.PresentationType)
			{
				case PresentationType.SectionsToInclude:
					return;
				case PresentationType.Script:
					string sql = Convert.ToString(value);
					if (!String.IsNullOrEmpty(sql))
						WriteSection(writer, Caption(member), () => new SqlSnippetBuilder(container) { Text = sql, ShowCopyButton = true }.Build(writer));
					return;
				case PresentationType.Code:
					string code = Convert.ToString(value);
					if (!String.IsNullOrEmpty(code))
						WriteSection(writer, Caption(member), () => new CodeSignatureRenderer { Text = code }.Build(writer));
					return;
			}
			if (value is IEnumerable<IProperty>)
				WriteSection(writer, Caption(member), () => WritePropertyTable(writer, ((IEnumerable<IProperty>)value).Where(IsShown)));
			else if (models != null && models.Any() && (member.PresentationType == PresentationType.Table
					|| member.PresentationType == PresentationType.TableNameDescription || !models.All(HasPage)))
				WriteSection(writer, Caption(member), () => WriteModelTable(writer, models.ToList()));
			else if (value is IEnumerable && !(value is string))
				WriteSection(writer, Caption(member), () => new DocModelListBuilder
				{
					Locator = ResourceLocator,
					ImageProvider = ImageProvider,
					List = ((IEnumerable)value).Cast<object>(),
					OnlyIncluded = member.PresentationType == PresentationType.ListOfIncluded
				}.Build(writer));
			else if (!String.IsNullOrEmpty(Convert.ToString(value)))
				WriteSection(writer, Caption(member), () =>
				{
					writer.WriteBeginTag("div");
					writer.WriteAttribute("class", "text");
					writer.Write(HtmlTextWriter.TagRightChar);
					WriteValue(writer, value);
					writer.WriteEndTag("div");
				});
		}

		private static void WriteSection(HtmlTextWriter writer, string caption, Action writeBody)
		{
			HtmlWriterHelper.AddBeginTag(writer, "div", "section");
			writer.Indent++;
			writer.WriteBeginTag("h2");
			writer.WriteAttribute("class", "section-title");
			writer.Write(HtmlTextWriter.TagRightChar);
			writer.WriteEncodedText(caption);
			writer.WriteEndTag("h2");
			writer.WriteLine();
			HtmlWriterHelper.AddBeginTag(writer, "div", "section-body");
			writer.Indent++;
			writeBody();
			writer.WriteLine();
			writer.Indent--;
			writer.WriteEndTag("div");
			writer.WriteLine();
			writer.Indent--;
			writer.WriteEndTag("div");
			writer.WriteLine();
		}

		private void WritePropertyTable(HtmlTextWriter writer, IEnumerable<IProperty> properties)
		{
			HtmlWriterHelper.AddBeginTag(writer, "table", "table properties");
			foreach (IProperty property in properties)
			{
				writer.WriteFullBeginTag("tr");
				WriteCell(writer, "th", Caption(property));
				WriteCell(writer, "td", property.Value);
				writer.WriteEndTag("tr");
				writer.WriteLine();
			}
			writer.WriteEndTag("table");
		}

		/// <summary>
		/// One row per model and one column per property shown in any of them, then one per
		/// member holding a single value (such as a column's description); a name column comes
		/// first when no model shows its "Name" property and some model has a name.
		/// </summary>
		private void WriteModelTable(HtmlTextWriter writer, IList<IDocModel> models)
		{
			List<IProperty> columns = new List<IProperty>();
			foreach (IProperty property in models.SelectMany(m => m.Properties.Concat(m.Members.Where(p => !(p.Value is IEnumerable) || p.Value is string))).Where(IsShown))
			{
				if (!columns.Any(c => c.Name == property.Name))
					columns.Add(property);
			}
			bool nameColumn = !columns.Any(c => c.Name == "Name") && models.Any(m => !String.IsNullOrEmpty(m.Name));
			HtmlWriterHelper.AddBeginTag(writer, "table", "table members");
			writer.WriteFullBeginTag("tr");
			if (nameColumn)
				WriteCell(writer, "th", DocumenterSR.NameProperty);
			foreach (IProperty column in columns)
				WriteCell(writer, "th", Caption(column));
			writer.WriteEndTag("tr");
			writer.WriteLine();
			foreach (IDocModel model in models)
			{
				writer.WriteFullBeginTag("tr");
				if (nameColumn)
					WriteCell(writer, "td", model);
				foreach (IProperty column in columns)
				{
					IProperty property = model.GetProperty(column.Name) ?? model.GetMember(column.Name);
					WriteCell(writer, "td", property != null && IsShown(property) ? property.Value : null);
				}
				writer.WriteEndTag("tr");
				writer.WriteLine();
			}
			writer.WriteEndTag("table");
		}

		private void WriteCell(HtmlTextWriter writer, string tag, object value)
		{
			writer.WriteFullBeginTag(tag);
			WriteValue(writer, value);
			writer.WriteEndTag(tag);
		}

		/// <summary>
		/// A model is written as a link to its page when it has one, any other sequence as its
		/// items separated by commas, anything else as its text.
		/// </summary>
		private void WriteValue(HtmlTextWriter writer, object value)
		{
			IDocModel model = value as IDocModel;
			if (model != null && HasPage(model) && IsIncluded(model))
			{
				writer.WriteBeginTag("a");
				writer.WriteAttribute("href", HtmlPageBuilder.GetDocumentLink(ResourceLocator, model), true);
				writer.WriteAttribute("data-mapping-enabled", "true");
				writer.Write(HtmlTextWriter.TagRightChar);
				writer.WriteEncodedText(model.DisplayName);
				writer.WriteEndTag("a");
			}
			else if (model != null)
				writer.WriteEncodedText(model.DisplayName);
			else if (value is IEnumerable && !(value is string))
			{
				string separator = String.Empty;
				foreach (object item in (IEnumerable)value)
				{
					writer.Write(separator);
					WriteValue(writer, item);
					separator = ", ";
				}
			}
			else
				writer.WriteEncodedText(Convert.ToString(value, CultureInfo.CurrentCulture));
		}

		/// <summary>
		/// Collections and the objects they hold get pages of their own.
		/// </summary>
		private static bool HasPage(IDocModel model)
		{
			return model is IDocModelCollection || model.Owner is IDocModelCollection;
		}

		private static bool IsShown(IProperty property)
		{
			return property.Visible && IsIncluded(property);
		}

		private static bool IsIncluded(object value)
		{
			IIncludable includable = value as IIncludable;
			return includable == null || includable.Included;
		}

		private static string Caption(IProperty property)
		{
			return String.IsNullOrEmpty(property.DisplayName) ? property.Name : property.DisplayName;
		}
	}
}
