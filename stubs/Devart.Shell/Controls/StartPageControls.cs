// Stand-ins for the shell framework's start-page controls: the page base with header and footer,
// the recent-documents list, the shortcut toolbar and small buttons and lines.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell.Common;
using Devart.Shell.Common.Drawing;
using Devart.Shell.Common.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

/// <summary>
/// A file of the recent list and the image it is shown with.
/// </summary>
public class DocumentItem
{
	public DocumentItem(string path, Image image)
	{
		Path = path;
		Image = image;
	}

	public string Path { get; private set; }
	public Image Image { get; private set; }
}

namespace Devart.Shell.Controls
{
	public class ScalableControl : UserControl
	{
	}

	/// <summary>
	/// A flat button that draws the glyph of its Kind when it has no image.
	/// </summary>
	public class TransparentButton : Button
	{
		public TransparentButton()
		{
			FlatStyle = FlatStyle.Flat;
			FlatAppearance.BorderSize = 0;
			BackColor = Color.Transparent;
			Cursor = Cursors.Hand;
		}

		public ButtonPredefines Kind { get; set; }

		public ImageLocation ImageLocation { get; set; }

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if (Image != null)
				return;
			string glyph = Kind == ButtonPredefines.Close ? "×" : Kind == ButtonPredefines.Left ? "‹" : Kind == ButtonPredefines.Right ? "›" : "…";
			TextRenderer.DrawText(e.Graphics, glyph, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
				TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
		}
	}

	/// <summary>
	/// An image button that shows its hot image under the mouse and opens its address when clicked.
	/// </summary>
	public class FeedbackButton : TransparentButton
	{
		public Image NormalImage { get; set; }
		public Image HotImage { get; set; }
		public string Url { get; set; }

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			if (HotImage != null)
				Image = HotImage;
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			Image = NormalImage;
		}

		protected override void OnClick(EventArgs e)
		{
			base.OnClick(e);
			if (Url != null)
				MiscUtils.OpenLinkNewWindow(ServiceManager.Shell?.ProductInfo, Url, "startpage");
		}
	}

	/// <summary>
	/// A line in the separator colour.
	/// </summary>
	public class BorderControl : Control
	{
		public BorderControl()
		{
			BackColor = Color.FromArgb(204, 206, 219);
		}
	}

	public class ListColorScheme
	{
		public Color CardSeparatorColor { get; set; }
		public Color HeaderTextColor { get; set; }
		public Color HeaderTextColorHover { get; set; }
		public Color HeaderTextColorPressed { get; set; }
		public Color HeaderBeforeBodyGradientFrom { get; set; }
		public Color HeaderBeforeBodyGradientTo { get; set; }
		public Color ItemNormalColor { get; set; }
		public Color ItemHoverColor { get; set; }
	}

	/// <summary>
	/// The recent documents that still exist, newest first; a click opens one.
	/// </summary>
	public class RecentDocumentsList : Panel
	{
		private const int ItemHeight = 48;
		private readonly Delegate resolver;
		private readonly List<DocumentItem> items = new List<DocumentItem>();
		private ListColorScheme colors = new ListColorScheme { ItemNormalColor = Color.White, ItemHoverColor = Color.LightBlue, HeaderTextColor = Color.Black };
		private int hover = -1;

		/// <summary>
		/// resolver takes a path and gives its DocumentItem, or null for the plain item.
		/// </summary>
		public RecentDocumentsList(object owner, Delegate resolver)
		{
			this.resolver = resolver;
			DoubleBuffered = true;
			AutoScroll = true;
		}

		public int ItemCount
		{
			get { return items.Count; }
		}

		public void Fill()
		{
			items.Clear();
			foreach (string path in ServiceManager.Documents.RecentFiles.Where(File.Exists))
				items.Add((resolver == null ? null : (DocumentItem)resolver.DynamicInvoke(path)) ?? new DocumentItem(path, null));
			AutoScrollMinSize = new Size(0, items.Count * ItemHeight);
			Invalidate();
		}

		public void SetColors(ListColorScheme scheme)
		{
			colors = scheme;
			Invalidate();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			for (int i = 0; i < items.Count; i++)
			{
				Rectangle bounds = new Rectangle(0, i * ItemHeight + AutoScrollPosition.Y, ClientSize.Width, ItemHeight - 1);
				using (Brush back = new SolidBrush(i == hover ? colors.ItemHoverColor : colors.ItemNormalColor))
					e.Graphics.FillRectangle(back, bounds);
				using (Pen line = new Pen(colors.CardSeparatorColor))
					e.Graphics.DrawLine(line, bounds.Left, bounds.Bottom, bounds.Right, bounds.Bottom);
				if (items[i].Image != null)
					e.Graphics.DrawImage(items[i].Image, bounds.Left + 8, bounds.Top + 8, 32, 32);
				using (Font bold = new Font(Font, FontStyle.Bold))
					TextRenderer.DrawText(e.Graphics, Path.GetFileName(items[i].Path), bold, new Point(bounds.Left + 48, bounds.Top + 6), colors.HeaderTextColor);
				TextRenderer.DrawText(e.Graphics, Path.GetDirectoryName(items[i].Path), Font, new Point(bounds.Left + 48, bounds.Top + 26), SystemColors.GrayText);
			}
		}

		private int IndexAt(Point location)
		{
			int index = (location.Y - AutoScrollPosition.Y) / ItemHeight;
			return index >= 0 && index < items.Count ? index : -1;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int index = IndexAt(e.Location);
			if (index != hover)
			{
				hover = index;
				Cursor = index < 0 ? Cursors.Default : Cursors.Hand;
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			hover = -1;
			Invalidate();
		}

		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			int index = IndexAt(e.Location);
			if (index < 0)
				return;
			try
			{
				ServiceManager.UIShell.OpenEditor(items[index].Path, null, Guid.Empty, null, null, null, true);
			}
			catch (Exception exc)
			{
				ServiceManager.HandleException(this, exc);
			}
		}
	}

	/// <summary>
	/// A column of buttons, each running a command of the shell.
	/// </summary>
	public class DocumentToolbar : Panel
	{
		private readonly int spacing;
		private readonly List<Button> buttons = new List<Button>();
		private float fontSize = 12;

		public DocumentToolbar(object owner, object images, int spacing)
		{
			this.spacing = spacing;
		}

		public void SetTitleFontSize(float size)
		{
			fontSize = size;
		}

		/// <summary>
		/// The button shows the command's text and runs it; buttons stand in the order given.
		/// </summary>
		public void AddButton(string command, string group, object tag, int order, Image image, object toolTip)
		{
			ICommand found = ServiceManager.Commands.FindCommand(command, group);
			Button button = new Button
			{
				Text = found?.Text ?? command,
				Image = image,
				ImageAlign = ContentAlignment.MiddleLeft,
				TextImageRelation = TextImageRelation.ImageBeforeText,
				TextAlign = ContentAlignment.MiddleLeft,
				FlatStyle = FlatStyle.Flat,
				Tag = order
			};
			button.FlatAppearance.BorderSize = 0;
			button.Click += (sender, e) => ServiceManager.Commands.InvokeCommand(command, group, null);
			buttons.Add(button);
			buttons.Sort((a, b) => ((int)a.Tag).CompareTo((int)b.Tag));
			Controls.Add(button);
		}

		public void ArrangeButtons()
		{
			int top = spacing;
			foreach (Button button in buttons)
			{
				button.Font = new Font(Font.FontFamily, fontSize * 0.6f);
				button.SetBounds(spacing, top, Width - 2 * spacing, (int)(fontSize * 2.4f));
				top += button.Height + spacing;
			}
		}

		public void SetTextColor(Color color)
		{
			foreach (Button button in buttons)
				button.ForeColor = color;
		}

		/// <summary>
		/// Accepted; the buttons here stand without separators.
		/// </summary>
		public void SetSeparatorColor(Color color)
		{
		}
	}

	/// <summary>
	/// A page in the document area with a header of images and buttons, the content panel and a
	/// footer; derived pages fill and arrange the content.
	/// </summary>
	public abstract class ContentPageBase : ScalableControl, IToolWindowControl
	{
		private const int FooterHeight = 40;
		private readonly Panel filesContentPanel = new Panel { Dock = DockStyle.Fill, Name = "filesContent" };
		private Panel headerPanel;
		private Panel footerPanel;

		protected ContentPageBase()
		{
			Controls.Add(filesContentPanel);
			AutoScroll = true;
		}

		public string HelpKeyword { get; set; }

		protected virtual int MinWidth
		{
			get { return 0; }
		}

		protected virtual int MinHeight
		{
			get { return 0; }
		}

		protected abstract void DoFillContent();

		protected abstract void DoArrangeContent();

		protected abstract void OnDefaultStyleChanged(IVisualStyleService style);

		private Image GetImage(string name)
		{
			return MiscUtils.GetBitmap(GetType().Assembly, name);
		}

		/// <summary>
		/// Header and footer take their images from the derived page's assembly; the logo stands
		/// at the header's edge that logoAnchor names.
		/// </summary>
		protected void InitializeHeader(string header, string headerStripe, string footer, string footerStripe, string logo, AnchorStyles logoAnchor)
		{
			headerPanel = new Panel { Name = "header", Width = 1100, Height = 96, BackgroundImage = GetImage(header), BackgroundImageLayout = ImageLayout.Stretch, Location = Point.Empty };
			Panel headerLine = new Panel { Dock = DockStyle.Bottom, Height = 4, BackgroundImage = GetImage(headerStripe), BackgroundImageLayout = ImageLayout.Stretch };
			headerPanel.Controls.Add(headerLine);
			Image logoImage = GetImage(logo);
			if (logoImage != null)
			{
				PictureBox logoBox = new PictureBox { Image = logoImage, SizeMode = PictureBoxSizeMode.AutoSize, BackColor = Color.Transparent };
				logoBox.Location = (logoAnchor & AnchorStyles.Right) != 0 ? new Point(headerPanel.Width - logoImage.Width - 16, 16) : new Point(16, 16);
				logoBox.Anchor = logoAnchor;
				headerPanel.Controls.Add(logoBox);
			}
			filesContentPanel.Controls.Add(headerPanel);
			filesContentPanel.SizeChanged += (sender, e) => headerPanel.Width = filesContentPanel.Width;

			footerPanel = new Panel { Name = "footer", Dock = DockStyle.Bottom, Height = FooterHeight, BackgroundImage = GetImage(footer), BackgroundImageLayout = ImageLayout.Stretch };
			footerPanel.Controls.Add(new Panel { Dock = DockStyle.Top, Height = 4, BackgroundImage = GetImage(footerStripe), BackgroundImageLayout = ImageLayout.Stretch });
			filesContentPanel.Controls.Add(footerPanel);
		}

		protected FeedbackButton InitializeHeaderButton(int x, int y, string image, string hotImage, string url, AnchorStyles anchor)
		{
			return InitializeHeaderButton(x, y, image, hotImage, url, anchor, false);
		}

		/// <summary>
		/// A button of the header's images, placed in the header when addToHeader is set, else
		/// left for the page to place.
		/// </summary>
		protected FeedbackButton InitializeHeaderButton(int x, int y, string image, string hotImage, string url, AnchorStyles anchor, bool addToHeader)
		{
			Image normal = GetImage(image);
			FeedbackButton button = new FeedbackButton
			{
				NormalImage = normal,
				Image = normal,
				HotImage = GetImage(hotImage),
				Url = url,
				Location = new Point(x, y),
				Anchor = anchor,
				Size = normal == null ? new Size(60, 24) : normal.Size
			};
			if (addToHeader)
				headerPanel.Controls.Add(button);
			return button;
		}

		protected Panel GetFilesContentPanel()
		{
			return filesContentPanel;
		}

		protected Panel GetFooterPanel()
		{
			return footerPanel;
		}

		protected int GetHeaderHeight()
		{
			return headerPanel == null ? 0 : headerPanel.Height;
		}

		protected int GetRssFeedHeight()
		{
			return FooterHeight;
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			OnDefaultStyleChanged(new VisualStyleService());
			DoFillContent();
			DoArrangeContent();
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			if (Visible && IsHandleCreated)
				DoFillContent();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			AutoScrollMinSize = new Size(MinWidth, MinHeight);
			DoArrangeContent();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			if (keyData == Keys.F1 && HelpKeyword != null)
			{
				ServiceManager.Commands.InvokeCommand("ShowContents", "Help", HelpKeyword);
				return true;
			}
			return base.ProcessCmdKey(ref msg, keyData);
		}
	}
}
