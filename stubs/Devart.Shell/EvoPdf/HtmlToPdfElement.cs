// Stand-in for the HTML-to-PDF library's HTML element: the text of the HTML (no head, scripts or
// styles; no images or CSS) is laid out in reading order, wrapped at the page width and flowed
// onto new pages, with headings bold and larger, table cells at column stops and pre blocks in
// a fixed-width font. Headings become bookmarks and elements marked data-mapping-enabled="true"
// report where they landed.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace EvoPdf
{
	public class PdfBookmarkOptions
	{
		/// <summary>
		/// When set, each h1-h6 heading becomes a bookmark, nested under the last lower-level one.
		/// </summary>
		public bool AutoBookmarksEnabled { get; set; }
	}

	public class HtmlElementsMappingOptions
	{
		public List<HtmlElementMapping> HtmlElementsMappingResult { get; } = new List<HtmlElementMapping>();
	}

	/// <summary>
	/// Where one mapped element landed: a rectangle on each page it spans.
	/// </summary>
	public class HtmlElementMapping
	{
		public Dictionary<string, string> HtmlElementAttributes { get; } = new Dictionary<string, string>();
		public List<HtmlElementPdfRectangle> PdfRectangles { get; } = new List<HtmlElementPdfRectangle>();
	}

	public class HtmlElementPdfRectangle
	{
		public PdfPage PdfPage { get; internal set; }
		public RectangleF Rectangle { get; internal set; }
	}

	/// <summary>
	/// A piece of laid-out text; X and Y (the line's top) are in points from the content origin.
	/// </summary>
	internal class HtmlRun
	{
		public string Text;
		public XFont Font;
		public double X, Y, Width, LineHeight, Ascent;
		public PdfPage Page;
		public int Mapping = -1;

		public static void Draw(XGraphics graphics, List<HtmlRun> runs, double left, double top, double scale)
		{
			XGraphicsState state = graphics.Save();
			graphics.TranslateTransform(left, top);
			graphics.ScaleTransform(scale);
			foreach (HtmlRun run in runs)
				graphics.DrawString(run.Text, run.Font, run.Mapping >= 0 ? XBrushes.RoyalBlue : XBrushes.Black, run.X, run.Y + run.Ascent);
			graphics.Restore(state);
		}
	}

	public class HtmlToPdfElement : PageElement
	{
		private static readonly Regex Tokens = new Regex(@"<!--.*?-->|<![^>]*>|<(/?)([a-zA-Z][a-zA-Z0-9]*)((?:[^>""']|""[^""]*""|'[^']*')*)>|[^<]+|<", RegexOptions.Singleline);
		private static readonly Regex Attributes = new Regex(@"([^\s=/]+)(?:\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+)))?");
		private static readonly HashSet<string> Blocks = new HashSet<string> { "div", "p", "h1", "h2", "h3", "h4", "h5", "h6", "table", "thead", "tbody", "tfoot", "tr", "ul", "ol", "li", "dl", "dt", "dd", "pre", "br", "hr", "header", "footer", "section", "blockquote", "caption" };
		private static readonly HashSet<string> Skipped = new HashSet<string> { "head", "script", "style", "title", "button", "select", "textarea" };
		private static readonly HashSet<string> Void = new HashSet<string> { "br", "img", "meta", "link", "hr", "input", "col", "base", "wbr" };

		private readonly string url;
		private string html;
		private readonly float x;
		private readonly float y;

		/// <summary>
		/// Converts the HTML file at url (a path or file URI); it is read when the element is added.
		/// </summary>
		public HtmlToPdfElement(string url)
		{
			this.url = url;
		}

		/// <summary>
		/// Converts htmlString at (x, y) of the first page. Nothing is loaded from baseUrl, since no
		/// images or styles are drawn.
		/// </summary>
		public HtmlToPdfElement(float x, float y, string htmlString, string baseUrl)
		{
			this.x = x;
			this.y = y;
			html = htmlString;
		}

		/// <summary>
		/// In a template: shrinks the content to the template's height when it is taller.
		/// </summary>
		public bool FitHeight { get; set; }

		/// <summary>
		/// Accepted; no scripts run, so there is nothing to wait for.
		/// </summary>
		public int ConversionDelay { get; set; }

		/// <summary>
		/// The width in pixels that the HTML is laid out in; it is scaled to the page's width, so
		/// text sizes given in pixels shrink by that ratio.
		/// </summary>
		public int HtmlViewerWidth { get; set; } = 1024;

		/// <summary>
		/// Accepted; the text flows over as many pages as it needs.
		/// </summary>
		public int HtmlViewerHeight { get; set; }

		/// <summary>
		/// Accepted; nothing is placed after the element.
		/// </summary>
		public float BottomSpacing { get; set; }

		/// <summary>
		/// Tag names of elements kept whole on one page where they fit.
		/// </summary>
		public string[] AvoidHtmlElementsBreakSelectors { get; set; }

		public PdfBookmarkOptions PdfBookmarkOptions { get; } = new PdfBookmarkOptions();

		/// <summary>
		/// After the element is added, holds the elements marked data-mapping-enabled="true".
		/// </summary>
		public HtmlElementsMappingOptions HtmlElementsMappingOptions { get; } = new HtmlElementsMappingOptions();

		internal override void AddTo(PdfPage page)
		{
			List<HtmlRun> runs = new List<HtmlRun>();
			Layout layout = new Layout(this, page, runs, page.ContentWidth);
			layout.Run();
			foreach (HtmlRun run in runs)
				run.Page.Runs.Add(run);
			layout.AddBookmarks();
			List<HtmlElementMapping> mappings = HtmlElementsMappingOptions.HtmlElementsMappingResult;
			for (int index = 0; index < mappings.Count; index++)
			{
				HtmlElementMapping mapping = mappings[index];
				foreach (IGrouping<PdfPage, HtmlRun> onPage in runs.Where(r => r.Mapping == index).GroupBy(r => r.Page))
				{
					double left = onPage.Min(r => r.X), top = onPage.Min(r => r.Y);
					mapping.PdfRectangles.Add(new HtmlElementPdfRectangle
					{
						PdfPage = onPage.Key,
						Rectangle = new RectangleF((float)left, (float)top,
							(float)(onPage.Max(r => r.X + r.Width) - left), (float)(onPage.Max(r => r.Y + r.LineHeight) - top))
					});
				}
			}
			mappings.RemoveAll(m => m.PdfRectangles.Count == 0);
		}

		/// <summary>
		/// Lays the HTML out on one unbounded area of the given width (a template); returns its height.
		/// </summary>
		internal double LayOutAlone(double width, List<HtmlRun> runs)
		{
			Layout layout = new Layout(this, null, runs, width);
			layout.Run();
			return layout.Top;
		}

		private string ReadHtml()
		{
			if (html == null)
				html = File.ReadAllText(new Uri(url).LocalPath);
			return html;
		}

		/// <summary>
		/// One pass over the HTML's tokens, keeping the open elements on a stack.
		/// </summary>
		private class Layout
		{
			private class Open
			{
				public string Tag;
				public int Mapping = -1;
				public bool Keep;
				public int FirstRun;
				public StringBuilder Text;
			}

			private readonly XGraphics Measure = XGraphics.CreateMeasureContext(new XSize(1000, 1000), XGraphicsUnit.Point, XPageDirection.Downwards);
			private readonly HtmlToPdfElement element;
			private PdfPage page;
			private readonly List<HtmlRun> runs;
			private readonly List<HtmlRun> line = new List<HtmlRun>();
			private readonly List<Open> stack = new List<Open>();
			private readonly List<Tuple<int, string, int>> headings = new List<Tuple<int, string, int>>();
			private readonly double scale;
			private readonly double Width;
			private double Height;
			public double Top;
			private double left, lineX, indent;
			private bool space;
			private int cells, cell;
			// Where the outermost kept element began: its first run, page and top.
			private int keepRun;
			private PdfPage keepPage;
			private double keepTop;

			public Layout(HtmlToPdfElement element, PdfPage page, List<HtmlRun> runs, double width)
			{
				this.element = element;
				this.page = page;
				this.runs = runs;
				Width = width;
				Height = page == null ? double.MaxValue : page.ContentHeight;
				left = element.x;
				Top = element.y;
				scale = width / element.HtmlViewerWidth;
				lineX = indent = left;
			}

			public void Run()
			{
				MatchCollection tokens = Tokens.Matches(element.ReadHtml());
				for (int i = 0; i < tokens.Count; i++)
				{
					Match token = tokens[i];
					if (token.Value.StartsWith("<!"))
						continue;
					if (!token.Groups[2].Success)
						Text(WebUtility.HtmlDecode(token.Value));
					else if (token.Groups[1].Value == "/")
						Close(token.Groups[2].Value.ToLowerInvariant());
					else
						OpenTag(token.Groups[2].Value.ToLowerInvariant(), token.Groups[3].Value, tokens, i);
				}
				EndLine(false);
			}

			private void OpenTag(string tag, string attributes, MatchCollection tokens, int index)
			{
				if (Blocks.Contains(tag))
					EndLine(tag == "br");
				if (tag == "tr")
				{
					cell = 0;
					cells = 0;
					for (int i = index + 1; i < tokens.Count && !Regex.IsMatch(tokens[i].Value, "^</tr", RegexOptions.IgnoreCase); i++)
						if (Regex.IsMatch(tokens[i].Value, "^<t[dh][\\s>]", RegexOptions.IgnoreCase))
							cells++;
				}
				if ((tag == "td" || tag == "th") && cells > 0)
				{
					double stop = left + (Width - left) * cell++ / cells, em = Font().Size;
					lineX = line.Count > 0 && lineX + em > stop ? lineX + em : Math.Max(lineX, stop);
					indent = stop;
					space = false;
				}
				if (Void.Contains(tag) || attributes.TrimEnd().EndsWith("/"))
					return;
				Open open = new Open { Tag = tag, FirstRun = runs.Count };
				Dictionary<string, string> values = new Dictionary<string, string>();
				foreach (Match attribute in Attributes.Matches(attributes))
					values[attribute.Groups[1].Value.ToLowerInvariant()] = WebUtility.HtmlDecode(attribute.Groups[2].Value + attribute.Groups[3].Value + attribute.Groups[4].Value);
				if (values.TryGetValue("data-mapping-enabled", out string mapped) && mapped == "true")
				{
					HtmlElementMapping mapping = new HtmlElementMapping();
					foreach (KeyValuePair<string, string> pair in values)
						mapping.HtmlElementAttributes[pair.Key] = pair.Value;
					open.Mapping = element.HtmlElementsMappingOptions.HtmlElementsMappingResult.Count;
					element.HtmlElementsMappingOptions.HtmlElementsMappingResult.Add(mapping);
				}
				if (element.AvoidHtmlElementsBreakSelectors != null && element.AvoidHtmlElementsBreakSelectors.Contains(tag))
				{
					open.Keep = true;
					if (!stack.Any(o => o.Keep))
					{
						keepRun = runs.Count;
						keepPage = page;
						keepTop = Top;
					}
				}
				if (HeadingLevel(tag) > 0)
					open.Text = new StringBuilder();
				stack.Add(open);
			}

			private void Close(string tag)
			{
				int at = stack.FindLastIndex(o => o.Tag == tag);
				if (at < 0)
					return;
				if (Blocks.Contains(tag))
					EndLine(false);
				if (tag == "tr" || tag == "table")
				{
					cells = 0;
					indent = left;
					lineX = left;
				}
				for (int i = stack.Count - 1; i >= at; i--)
				{
					Open open = stack[i];
					if (open.Text != null && runs.Count > open.FirstRun)
						headings.Add(Tuple.Create(HeadingLevel(open.Tag), Regex.Replace(open.Text.ToString(), "\\s+", " ").Trim(), open.FirstRun));
					stack.RemoveAt(i);
				}
				if (HeadingLevel(tag) > 0 || tag == "p" || tag == "table" || tag == "pre")
					Top += 6 * scale;
			}

			private void Text(string text)
			{
				if (stack.Any(o => Skipped.Contains(o.Tag)))
					return;
				foreach (Open open in stack.Where(o => o.Text != null))
					open.Text.Append(text);
				XFont font = Font();
				if (stack.Any(o => o.Tag == "pre"))
				{
					string[] lines = text.Replace("\r", "").Replace("\t", "    ").Split('\n');
					for (int i = 0; i < lines.Length; i++)
					{
						if (i > 0)
							EndLine(true);
						if (lines[i].Length > 0)
							Word(lines[i], font);
					}
					return;
				}
				foreach (string word in Regex.Split(text, "(?<=[ \t\r\n\f])|(?=[ \t\r\n\f])"))
				{
					if (word.Trim(' ', '\t', '\r', '\n', '\f').Length == 0)
						space = space || word.Length > 0;
					else
						Word(word, font);
				}
			}

			/// <summary>
			/// Places a word on the line, after a space where one came before it; a full line is ended
			/// first, and a word wider than the line is cut.
			/// </summary>
			private void Word(string word, XFont font)
			{
				double spaceWidth = space && line.Count > 0 ? Measure.MeasureString(" ", font).Width : 0;
				space = false;
				double width = Measure.MeasureString(word, font).Width;
				if (lineX + spaceWidth + width > Width && line.Count > 0)
				{
					EndLine(false);
					spaceWidth = 0;
				}
				while (width > Width - lineX && word.Length > 1)
				{
					int fits = Math.Max(1, (int)(word.Length * (Width - lineX) / width));
					while (fits > 1 && Measure.MeasureString(word.Substring(0, fits), font).Width > Width - lineX)
						fits--;
					Place(word.Substring(0, fits), font, 0);
					EndLine(false);
					word = word.Substring(fits);
					width = Measure.MeasureString(word, font).Width;
				}
				Place(word, font, spaceWidth);
			}

			private void Place(string text, XFont font, double before)
			{
				Open mapped = stack.LastOrDefault(o => o.Mapping >= 0);
				HtmlRun run = new HtmlRun
				{
					Text = text,
					Font = font,
					X = lineX + before,
					Width = Measure.MeasureString(text, font).Width,
					Mapping = mapped == null ? -1 : mapped.Mapping
				};
				line.Add(run);
				lineX = run.X + run.Width;
			}

			/// <summary>
			/// Puts the words of the line at the current top, first moving to a new page when the
			/// line doesn't fit; an empty line takes room only when forced (br, a pre line break).
			/// </summary>
			private void EndLine(bool forced)
			{
				double lineHeight = line.Count == 0 ? (forced ? Font().Size * 1.3 : 0) : line.Max(r => r.Font.Size) * 1.3;
				if (page != null && Top + lineHeight > Height && Top > 0 && lineHeight > 0)
					NewPage();
				double ascent = line.Count == 0 ? 0 : line.Max(r => r.Font.Size) * 1.05;
				foreach (HtmlRun run in line)
				{
					run.Y = Top;
					run.LineHeight = lineHeight;
					run.Ascent = ascent;
					run.Page = page;
					runs.Add(run);
				}
				Top += lineHeight;
				line.Clear();
				lineX = indent;
				space = false;
			}

			/// <summary>
			/// Continues on a new page with the same margins; an element kept whole that began on this
			/// page below its top moves over with it.
			/// </summary>
			private void NewPage()
			{
				PdfPage next = page.Document.AddPage();
				next.Margins.Left = page.Margins.Left;
				next.Margins.Right = page.Margins.Right;
				next.Margins.Top = page.Margins.Top;
				next.Margins.Bottom = page.Margins.Bottom;
				double shift = Top;
				if (stack.Any(o => o.Keep) && keepPage == page && keepTop > 0)
				{
					shift = keepTop;
					for (int i = keepRun; i < runs.Count; i++)
					{
						runs[i].Page = next;
						runs[i].Y -= shift;
					}
					keepTop = 0;
				}
				keepPage = next;
				Top -= shift;
				page = next;
				Height = page.ContentHeight;
			}

			private XFont Font()
			{
				int level = stack.Select(o => HeadingLevel(o.Tag)).LastOrDefault(l => l > 0);
				bool bold = level > 0 || stack.Any(o => o.Tag == "b" || o.Tag == "strong" || o.Tag == "th");
				bool mono = stack.Any(o => o.Tag == "pre" || o.Tag == "code");
				double pixels = level == 0 ? (mono ? 13 : 14) : level == 1 ? 30 : level == 2 ? 24 : level == 3 ? 20 : 16;
				return new XFont(mono ? "DejaVu Sans Mono" : "DejaVu Sans", pixels * scale,
					bold ? XFontStyleEx.Bold : XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.Unicode));
			}

			private static int HeadingLevel(string tag)
			{
				return tag.Length == 2 && tag[0] == 'h' && tag[1] >= '1' && tag[1] <= '6' ? tag[1] - '0' : 0;
			}

			/// <summary>
			/// Adds the headings' bookmarks (when asked) at the page and top where each landed.
			/// </summary>
			public void AddBookmarks()
			{
				if (!element.PdfBookmarkOptions.AutoBookmarksEnabled)
					return;
				List<KeyValuePair<int, PdfOutline>> open = page.Document.OpenBookmarks;
				foreach (Tuple<int, string, int> heading in headings)
				{
					HtmlRun run = runs[heading.Item3];
					int level = heading.Item1;
					open.RemoveAll(b => b.Key >= level);
					PdfOutlineCollection parent = open.Count == 0 ? page.Document.Pdf.Outlines : open[open.Count - 1].Value.Outlines;
					PdfOutline outline = parent.Add(heading.Item2, run.Page.Page, true);
					outline.PageDestinationType = PdfPageDestinationType.Xyz;
					outline.Top = run.Page.Margins.Top + run.Y;
					open.Add(new KeyValuePair<int, PdfOutline>(level, outline));
				}
			}
		}
	}
}
