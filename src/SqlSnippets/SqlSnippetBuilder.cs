/*
 * Renders SQL text as an HTML code panel, optionally preceded by a copy-to-clipboard button whose
 * target selector matches the panel's sqlscript class. The text is tokenized through services
 * resolved from the IoC container. Each token is wrapped in a font tag colored by the style
 * colorer, after the syntax schema maps its type onto the colorer's categories.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Web.UI;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.LanguageService;
using Devart.Shell;
using Devart.Shell.LanguageService;

#endregion

namespace SqlSnippets
{
	internal class SqlSnippetBuilder : IElementBuilder
	{
		private IIocContainer container;

		public SqlSnippetBuilder()
		{
			this.ShowCopyButton = true;
		}

		/// <summary>
		/// Resolves the colorer and the SQL syntax schema once, and keeps the container so each
		/// Build can resolve a token source.
		/// </summary>
		public SqlSnippetBuilder(IIocContainer container)
		{
			this.container = container;
			this.stylesColorerFactory = container.Resolve<ISqlLexerStyleColorer>();
			this.sqlSyntaxSchema = (SqlSyntaxSchema)container.Resolve<Devart.SytaTor.LanguageService.ISyntaxSchema>();
		}
		public bool ShowCopyButton { get; set; }

		public string Text { get; set; }

		public void Build(TextWriter textWriter)
		{
			using (var writer = HtmlWriterHelper.Create(textWriter))
			{
				if (ShowCopyButton)
				{
					HtmlWriterHelper.AddBeginTag(writer, "div", "zero-clipboard");
					writer.Indent++;
                    writer.WriteBeginTag("span");
					writer.WriteAttribute("class", "btn-clipboard btn-default panel-default");
					writer.WriteAttribute("data-clipboard-action", "copy");
					// The copy target is the sqlscript div written just below.
					writer.WriteAttribute("data-clipboard-target", ".sqlscript");
					writer.WriteAttribute("data-toggle", "tooltip");
					writer.WriteAttribute("title", DocumenterSR.CopyToClipboard);
					writer.Write('>');
					writer.Write(DocumenterSR.Copy);
					writer.WriteEndTag("span");
					writer.Indent--;
					writer.WriteEndTag("div");
				}
				HtmlWriterHelper.AddBeginTag(writer, "div", "sqlscript panel-default");
				writer.Indent++;
				writeSqlColoredText(writer);
				writer.Indent--;
				writer.WriteEndTag("div");
			}
		}

		private void writeSqlColoredText(HtmlTextWriter writer)
		{
			container.ResolveDbLanguage();
			var source = container.Resolve<Devart.SytaTor.LanguageService.ITokenSourceProvider>().GetTokens(this.Text, false);

			int lastLine = 0;

			while (source.NextToken())
			{
				int type = source.CurrentToken.Type;
				string text = source.CurrentToken.Text;
				// A token type of -1 stops rendering even if NextToken would go on.
				if (type == -1)
				{
					break;
				}

				// A br is written whenever a token ends on a different line from the previous
				// token, so the HTML follows the script's line breaks.
				if (lastLine != source.CurrentToken.End.Y)
				{
					lastLine = source.CurrentToken.End.Y;
					writer.Write("<br>");
				}
				int count = 0;
				// Leading spaces become non-breaking spaces so HTML does not collapse the
				// indentation; for example "   x" gives three &nbsp; then "x".
				while (text.IndexOf(" ", count) == count)
				{
					count++;
					writer.Write("&nbsp;");
				}
				if (count > 0)
				{
					text = text.Substring(count);
				}
				// A token made only of spaces is empty by now and emits no font tag.
				if (!String.IsNullOrEmpty(text))
				{
					writer.AddAttribute("color", ColorTranslator.ToHtml(stylesColorerFactory.GetColorByToken(adjustCustomTokenType(type))));
					writer.RenderBeginTag("font");
					writer.WriteEncodedText(text);
					writer.RenderEndTag();
				}

			}

		}

		/// <summary>
		/// Maps a schema token type to a colorer style index. Keywords are refined by category, and
		/// operators and delimiters share the Operator color. Any type at or past the colorer's
		/// list count falls back to Identifier.
		/// </summary>
		private int adjustCustomTokenType(int type)
		{
			if (this.sqlSyntaxSchema.IsKeyword(type))
			{
				type = getKeywordType(type);
			}
			else if (this.sqlSyntaxSchema.IsBinaryOperator(type) || this.sqlSyntaxSchema.IsUnaryOperator(type) || this.sqlSyntaxSchema.IsDelimiter(type))
			{
				type = (int)LexerTokenType.Operator;
			}
			else if (type >= (this.stylesColorerFactory as IList).Count)
			{
				type = (int)LexerTokenType.Identifier;
			}
			return type;
		}

		/// <summary>
		/// The checks run in order, so a keyword flagged as a datatype is colored TypeWord even if
		/// it is also a function. Uncategorized keywords keep the plain Keyword color, and
		/// unmatched categories fall to Identifier.
		/// </summary>
		private int getKeywordType(int type)
		{
			TokenCategory category = this.sqlSyntaxSchema.GetTokenCategories(type);

			if (category == TokenCategory.None)
			{
				return (int)LexerTokenType.Keyword;
			}
			else if (category.HasFlag(TokenCategory.Datatype))
			{
				return (int)LexerTokenType.TypeWord;
			}
			if (this.sqlSyntaxSchema.IsFunction(type, true))
			{
				return (int)LexerTokenType.SystemFunc;
			}
			if ((category & (TokenCategory.StringFunction | TokenCategory.StringComparisonFunction | TokenCategory.ScalarFunction)) != 0)
			{
				return (int)LexerTokenType.Func;
			}
			// Null values share the Func color.
			if (category.HasFlag(TokenCategory.NullValue))
			{
				return (int)LexerTokenType.Func;
			}
			return (int)LexerTokenType.Identifier;

		}

		private SqlSyntaxSchema sqlSyntaxSchema;
		private ISqlLexerStyleColorer stylesColorerFactory;

	}
}
