// Stand-in for the HTML-to-PDF library's document model (document, pages, margins, footer
// template, internal links, viewer preferences). Pages keep what was laid out on them; Save
// draws it and writes the file through PDFsharp, with the DejaVu fonts that Mono's drawing
// library brings (fontconfig depends on them).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace EvoPdf
{
	public enum ViewerPageMode
	{
		UseNone,
		UseOutlines
	}

	public class ViewerPreferences
	{
		public ViewerPageMode PageMode { get; set; }
	}

	public class PdfMargins
	{
		public float Left { get; set; }
		public float Right { get; set; }
		public float Top { get; set; }
		public float Bottom { get; set; }
	}

	public class PdfDocumentException : Exception
	{
		public PdfDocumentException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}

	/// <summary>
	/// Something placed on a page or template.
	/// </summary>
	public abstract class PageElement
	{
		internal abstract void AddTo(PdfPage page);
	}

	public class Document
	{
		internal readonly PdfDocument Pdf = new PdfDocument();
		internal readonly List<PdfPage> Pages = new List<PdfPage>();
		// The open auto bookmarks by heading level, so a lower heading nests under the one before.
		internal readonly List<KeyValuePair<int, PdfOutline>> OpenBookmarks = new List<KeyValuePair<int, PdfOutline>>();

		static Document()
		{
			GlobalFontSettings.FontResolver = new DejaVuFontResolver();
		}

		public ViewerPreferences ViewerPreferences { get; } = new ViewerPreferences();

		/// <summary>
		/// Accepted; nothing here is licensed.
		/// </summary>
		public string LicenseKey { get; set; }

		/// <summary>
		/// The template drawn at the foot of every page; null until AddFooterTemplate.
		/// </summary>
		public Template Footer { get; private set; }

		public PdfPage AddPage()
		{
			PdfPage page = new PdfPage(this, Pdf.AddPage());
			Pages.Add(page);
			return page;
		}

		public Template AddFooterTemplate(float height)
		{
			Footer = new Template(this, height);
			return Footer;
		}

		public void Save(string fileName)
		{
			if (ViewerPreferences.PageMode == ViewerPageMode.UseOutlines)
				Pdf.PageMode = PdfPageMode.UseOutlines;
			foreach (PdfPage page in Pages)
				page.Draw();
			try
			{
				Pdf.Save(fileName);
			}
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
			{
				throw new PdfDocumentException("The PDF document could not be saved: " + e.Message, e);
			}
		}
	}

	public class PdfPage
	{
		internal readonly Document Document;
		internal readonly PdfSharp.Pdf.PdfPage Page;
		internal readonly List<HtmlRun> Runs = new List<HtmlRun>();
		internal readonly List<InternalLinkElement> Links = new List<InternalLinkElement>();

		internal PdfPage(Document document, PdfSharp.Pdf.PdfPage page)
		{
			Document = document;
			Page = page;
		}

		public PdfMargins Margins { get; } = new PdfMargins();

		internal double ContentWidth
		{
			get { return Page.Width.Point - Margins.Left - Margins.Right; }
		}

		/// <summary>
		/// The height between the margins, less the footer template's.
		/// </summary>
		internal double ContentHeight
		{
			get { return Page.Height.Point - Margins.Top - Margins.Bottom - (Document.Footer == null ? 0 : Document.Footer.Height); }
		}

		public void AddElement(PageElement element)
		{
			element.AddTo(this);
		}

		internal void Draw()
		{
			using (XGraphics graphics = XGraphics.FromPdfPage(Page))
			{
				HtmlRun.Draw(graphics, Runs, Margins.Left, Margins.Top, 1);
				Template footer = Document.Footer;
				if (footer != null)
					HtmlRun.Draw(graphics, footer.Runs, Margins.Left, Page.Height.Point - Margins.Bottom - footer.Height, footer.Scale);
			}
			foreach (InternalLinkElement link in Links)
			{
				RectangleF r = link.Rectangle;
				double bottom = Page.Height.Point - Margins.Top - r.Bottom;
				PdfPage destination = link.LinkDestination.DestPage;
				// The destination point is in PDF space, where the top of the page is its height.
				Page.AddDocumentLink(new PdfRectangle(new XRect(Margins.Left + r.X, bottom, r.Width, r.Height)),
					Document.Pages.IndexOf(destination) + 1, new XPoint(0, destination.Page.Height.Point));
			}
		}
	}

	/// <summary>
	/// Content repeated on every page; its HTML is laid out once, across the page's width.
	/// </summary>
	public class Template
	{
		private readonly Document document;
		internal readonly float Height;
		internal List<HtmlRun> Runs = new List<HtmlRun>();
		// Below one when a fit-height element is taller than the template.
		internal double Scale = 1;

		internal Template(Document document, float height)
		{
			this.document = document;
			Height = height;
		}

		public void AddElement(HtmlToPdfElement element)
		{
			PdfPage page = document.Pages[document.Pages.Count - 1];
			double contentHeight = element.LayOutAlone(page.ContentWidth, Runs);
			if (element.FitHeight && contentHeight > Height)
				Scale = Height / contentHeight;
		}
	}

	/// <summary>
	/// A point in the document that a link goes to: the top of a page.
	/// </summary>
	public class ExplicitDestination
	{
		public ExplicitDestination(PdfPage destPage)
		{
			DestPage = destPage;
		}

		public PdfPage DestPage { get; set; }
	}

	/// <summary>
	/// A clickable area of a page (in points from the top left of the page's margins) that goes to
	/// a destination in the document.
	/// </summary>
	public class InternalLinkElement : PageElement
	{
		internal readonly RectangleF Rectangle;

		public InternalLinkElement(RectangleF rectangle, ExplicitDestination destination)
		{
			Rectangle = rectangle;
			LinkDestination = destination;
		}

		public ExplicitDestination LinkDestination { get; }

		internal override void AddTo(PdfPage page)
		{
			page.Links.Add(this);
		}
	}

	/// <summary>
	/// Gives PDFsharp the DejaVu Sans faces (regular, bold, mono) from the system's font folder.
	/// </summary>
	internal class DejaVuFontResolver : IFontResolver
	{
		private const string FontFolder = "/usr/share/fonts/truetype/dejavu";

		public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
		{
			return new FontResolverInfo(familyName.Replace(" ", "") + (isBold ? "-Bold" : ""));
		}

		public byte[] GetFont(string faceName)
		{
			return File.ReadAllBytes(Path.Combine(FontFolder, faceName + ".ttf"));
		}
	}
}
