// Stand-in for the embedded browser (Devart.Cef, Devart.Cef.WinForms): a control that takes a
// page's HTML and shows its text (headings, table rows, clickable links), raises its load event
// after a load and finds text in it. No script engine runs here, so scripts sent to the page do
// nothing and the page raises no named events of its own.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Devart.Cef
{
	public class LoadEndEventArgs : EventArgs
	{
	}

	/// <summary>
	/// A named event raised by the page's script, with its parameters.
	/// </summary>
	public class HandlerEventArgs : EventArgs
	{
		public string Name { get; private set; }
		public string[] Parameters { get; private set; }
	}

	/// <summary>
	/// A link of the page was clicked; Cancel keeps the page (here it is kept anyway: links are
	/// not followed).
	/// </summary>
	public class BeforeBrowseEventArgs : EventArgs
	{
		public BeforeBrowseEventArgs(string url)
		{
			Url = url;
		}

		/// <summary>
		/// The link's address as the page gives it.
		/// </summary>
		public string Url { get; private set; }
		public bool Cancel { get; set; }
	}

	/// <summary>
	/// The page's context menu about to open; a menu left empty is not shown.
	/// </summary>
	public class BeforeContextMenuEventArgs : EventArgs
	{
		public BeforeContextMenuEventArgs(ToolStripItemCollection model)
		{
			Model = model;
		}

		public ToolStripItemCollection Model { get; private set; }
	}

	public struct KeyEvent
	{
		public int WindowsKeyCode { get; set; }
		public int NativeKeyCode { get; set; }
		public bool FocusOnEditableField { get; set; }
	}

	/// <summary>
	/// A key pressed in the page, before the page handles it.
	/// </summary>
	public class KeyboardEventArgs : EventArgs
	{
		public KeyboardEventArgs(KeyEvent keyEvent)
		{
			Event = keyEvent;
		}

		public KeyEvent Event { get; private set; }
	}

	/// <summary>
	/// Shows the text of the loaded page; matches of the last search are coloured and the current
	/// one is selected.
	/// </summary>
	public class WebBrowser : Control
	{
		private enum RunKind
		{
			Heading,
			Bold,
			Link
		}

		private sealed class Run
		{
			public int Start;
			public int Length;
			public RunKind Kind;
			public string Href;
		}

		private static readonly Regex Tokens = new Regex(@"<!--.*?-->|<![^>]*>|<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>|[^<]+|<", RegexOptions.Singleline);
		private static readonly Regex HrefAttribute = new Regex(@"\bhref\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
		private static readonly HashSet<string> Blocks = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
		{
			"p", "div", "ul", "ol", "li", "table", "tr", "thead", "tbody", "tfoot", "pre", "hr", "section", "header",
			"footer", "nav", "dl", "dt", "dd", "blockquote", "caption", "form", "h1", "h2", "h3", "h4", "h5", "h6"
		};

		private readonly RichTextBox view;
		private readonly List<Run> runs = new List<Run>();
		private readonly List<int> matches = new List<int>();
		private string pageText = string.Empty;
		private string matchText;
		private bool matchCase;
		private int current = -1;

		public WebBrowser()
		{
			view = new RichTextBox
			{
				Dock = DockStyle.Fill,
				ReadOnly = true,
				BackColor = Color.White,
				BorderStyle = BorderStyle.None,
				HideSelection = false,
				DetectUrls = false,
				ContextMenu = new ContextMenu()
			};
			view.MouseUp += OnViewMouseUp;
			view.MouseMove += (sender, e) => view.Cursor = FindLink(e.Location) != null ? Cursors.Hand : Cursors.IBeam;
			view.KeyDown += (sender, e) => PreKeyEvent?.Invoke(this, new KeyboardEventArgs(new KeyEvent { WindowsKeyCode = (int)e.KeyCode }));
			Controls.Add(view);
		}

		public event EventHandler<LoadEndEventArgs> LoadEnd;
		public event EventHandler<BeforeBrowseEventArgs> BeforeBrowse;
		public event EventHandler<BeforeContextMenuEventArgs> BeforeContextMenu;
		public event EventHandler<KeyboardEventArgs> PreKeyEvent;

		public string StartUrl { get; set; }

		/// <summary>
		/// Kept only: the browser keeps no pages behind the shown one to go back to.
		/// </summary>
		public bool DisableNextBackButtonNavigation { get; set; }

		/// <summary>
		/// Shows the page (nothing is loaded from url); LoadEnd follows.
		/// </summary>
		public void LoadString(string html, string url)
		{
			pageText = ToText(html ?? string.Empty);
			matches.Clear();
			matchText = null;
			current = -1;
			Format();
			view.Select(0, 0);
			if (IsHandleCreated)
				BeginInvoke((MethodInvoker)(() => LoadEnd?.Invoke(this, new LoadEndEventArgs())));
			else
				LoadEnd?.Invoke(this, new LoadEndEventArgs());
		}

		/// <summary>
		/// Colours every match of searchText and selects the first (the last going backward); with
		/// findNext, the same search selects the match after (before) the selected one, wrapping
		/// round. An empty text clears the search.
		/// </summary>
		public void Find(int identifier, string searchText, bool forward, bool matchCase, bool findNext)
		{
			StringComparison comparison = matchCase ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
			if (!findNext || matchCase != this.matchCase || !string.Equals(searchText, matchText, comparison))
			{
				matchText = searchText;
				this.matchCase = matchCase;
				current = -1;
				matches.Clear();
				for (int i = string.IsNullOrEmpty(searchText) ? -1 : pageText.IndexOf(searchText, comparison); i >= 0; i = pageText.IndexOf(searchText, i + searchText.Length, comparison))
					matches.Add(i);
				Format();
			}
			if (matches.Count == 0)
			{
				view.Select(view.SelectionStart, 0);
				return;
			}
			if (current < 0)
				current = forward ? 0 : matches.Count - 1;
			else
				current = (current + (forward ? 1 : matches.Count - 1)) % matches.Count;
			view.Select(matches[current], searchText.Length);
			view.ScrollToCaret();
		}

		public void AddEventHandler(string name, EventHandler<HandlerEventArgs> handler)
		{
		}

		public void ClearEvents()
		{
		}

		public void ExecuteJavaScript(string script)
		{
		}

		/// <summary>
		/// The page's text, a line for each block and a tab between table cells; runs keep where
		/// headings, bold text and links stand in it.
		/// </summary>
		private string ToText(string html)
		{
			runs.Clear();
			StringBuilder text = new StringBuilder();
			Stack<Tuple<string, Run>> open = new Stack<Tuple<string, Run>>();
			string skipUntil = null;
			int pre = 0;
			bool space = false;
			bool firstCell = true;
			foreach (Match token in Tokens.Matches(html))
			{
				string tag = token.Groups[2].Value.ToLowerInvariant();
				bool closing = token.Groups[1].Value.Length > 0;
				if (skipUntil != null)
				{
					if (closing && tag == skipUntil)
						skipUntil = null;
					continue;
				}
				if (token.Value.StartsWith("<!"))
					continue;
				if (tag.Length == 0)
				{
					string value = WebUtility.HtmlDecode(token.Value);
					if (pre > 0)
						text.Append(value.Replace("\r\n", "\n"));
					else
					{
						string[] words = value.Split(new[] { ' ', '\t', '\r', '\n' });
						for (int i = 0; i < words.Length; i++)
						{
							space |= i > 0;
							if (words[i].Length == 0)
								continue;
							if (space && text.Length > 0 && !char.IsWhiteSpace(text[text.Length - 1]))
								text.Append(' ');
							text.Append(words[i]);
							space = false;
						}
					}
					continue;
				}
				if (!closing && (tag == "head" || tag == "script" || tag == "style"))
				{
					if (!token.Groups[3].Value.TrimEnd().EndsWith("/"))
						skipUntil = tag;
					continue;
				}
				RunKind? kind = null;
				if (tag == "a")
					kind = RunKind.Link;
				else if (tag == "b" || tag == "strong" || tag == "th")
					kind = RunKind.Bold;
				else if (tag.Length == 2 && tag[0] == 'h' && tag[1] >= '1' && tag[1] <= '4')
					kind = RunKind.Heading;
				if (closing && open.Any(o => o.Item1 == tag))
				{
					Tuple<string, Run> run;
					do
						run = open.Pop();
					while (run.Item1 != tag);
					run.Item2.Length = text.Length - run.Item2.Start;
					if (run.Item2.Length > 0)
						runs.Add(run.Item2);
				}
				if (tag == "br")
					text.Append('\n');
				else if (Blocks.Contains(tag))
				{
					if (text.Length > 0 && text[text.Length - 1] != '\n')
						text.Append('\n');
					if (!closing && tag.Length == 2 && tag[0] == 'h' && char.IsDigit(tag[1]) && text.Length > 1 && text[text.Length - 2] != '\n')
						text.Append('\n');
				}
				if (tag == "pre")
					pre = Math.Max(0, pre + (closing ? -1 : 1));
				else if (tag == "tr")
					firstCell = true;
				else if ((tag == "td" || tag == "th") && !closing)
				{
					if (!firstCell)
						text.Append('\t');
					firstCell = false;
				}
				else if (tag == "li" && !closing)
					text.Append("• ");
				Match href = HrefAttribute.Match(token.Groups[3].Value);
				if (!closing && kind != null && (kind != RunKind.Link || href.Success))
					open.Push(Tuple.Create(tag, new Run { Start = text.Length, Kind = kind.Value, Href = href.Success ? WebUtility.HtmlDecode(href.Groups[1].Value + href.Groups[2].Value + href.Groups[3].Value) : null }));
			}
			return text.ToString().TrimEnd();
		}

		/// <summary>
		/// The text again, as RTF in one piece (formatting a rich text box piece by piece is slow
		/// under Mono): runs in their fonts and colours, matches of the search highlighted.
		/// </summary>
		private void Format()
		{
			int[] styles = new int[pageText.Length];
			foreach (Run run in runs)
				for (int i = run.Start; i < run.Start + run.Length && i < pageText.Length; i++)
					styles[i] |= 1 << (int)run.Kind;
			foreach (int match in matches)
				for (int i = match; i < match + matchText.Length; i++)
					styles[i] |= 8;
			StringBuilder rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 " + view.Font.FontFamily.Name + @";}}{\colortbl;\red0\green0\blue255;\red255\green69\blue0;}");
			int size = (int)Math.Round(view.Font.SizeInPoints * 2);
			for (int i = 0; i < pageText.Length; i++)
			{
				if (i > 0 && pageText[i] == '\n')
					styles[i] = styles[i - 1];
				if (i == 0 || styles[i] != styles[i - 1])
				{
					int style = styles[i];
					rtf.Append(@"\fs").Append((style & 1) != 0 ? size * 7 / 5 : size).Append((style & 3) != 0 ? @"\b" : @"\b0")
						.Append((style & 4) != 0 ? @"\ul" : @"\ulnone").Append((style & 8) != 0 ? @"\cf2 " : (style & 4) != 0 ? @"\cf1 " : @"\cf0 ");
				}
				char c = pageText[i];
				if (c == '\\' || c == '{' || c == '}')
					rtf.Append('\\').Append(c);
				else if (c == '\n')
					rtf.Append("\\par\n");
				else if (c == '\t')
					rtf.Append(@"\tab ");
				else if (c > 127)
					rtf.Append(@"\u").Append((int)(short)c).Append('?');
				else
					rtf.Append(c);
			}
			view.Rtf = rtf.Append('}').ToString();
		}

		private Run FindLink(Point location)
		{
			int index = view.GetCharIndexFromPosition(location);
			Point start = view.GetPositionFromCharIndex(index);
			if (location.X < start.X - 1 || location.X > start.X + view.Font.Height)
				return null;
			return runs.FirstOrDefault(r => r.Kind == RunKind.Link && index >= r.Start && index < r.Start + r.Length);
		}

		/// <summary>
		/// A left click on a link raises BeforeBrowse. A right click opens the context menu with
		/// what BeforeContextMenu puts on it.
		/// </summary>
		private void OnViewMouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				ContextMenuStrip menu = new ContextMenuStrip();
				BeforeContextMenu?.Invoke(this, new BeforeContextMenuEventArgs(menu.Items));
				if (menu.Items.Count > 0)
					menu.Show(view, e.Location);
				return;
			}
			Run link = e.Button == MouseButtons.Left && view.SelectionLength == 0 ? FindLink(e.Location) : null;
			if (link == null)
				return;
			BeforeBrowse?.Invoke(this, new BeforeBrowseEventArgs(link.Href));
		}
	}
}

namespace Devart.Cef.WinForms
{
	/// <summary>
	/// Holds the browser over its whole area.
	/// </summary>
	public class BrowserHost : Control
	{
		public BrowserHost()
		{
			WebBrowser = new WebBrowser { Dock = DockStyle.Fill };
			Controls.Add(WebBrowser);
		}

		public WebBrowser WebBrowser { get; private set; }

		public string StartUrl
		{
			get { return WebBrowser.StartUrl; }
			set { WebBrowser.StartUrl = value; }
		}
	}
}
