using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using System.ServiceModel.Syndication;
using Devart.Shell;
using Devart.Shell.Resources;
using Devart.Shell.Common.Drawing;
using Devart.Shell.Controls;
using Devart.Shell.Common.Utils;
using Devart.Shell.Common.Gui;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace FeedBanner
{
	/// <summary>
	/// Shows syndication item titles one at a time as a link in a one-row strip, with previous,
	/// next and close buttons. Setting Items resets the index to -1 and calls ShowItem(true), which
	/// moves the index, updates the title text and link tag, then enables or disables the buttons.
	/// A timer advances every 10 seconds and wraps to the first item after the last; pressing
	/// previous or next stops it. Clicking the title opens a URL built from the item's first link,
	/// and the close button raises Closed.
	/// </summary>
	internal class FeedBannerControl: ScalableControl
	{
		List<SyndicationItem> items;
		Timer rotateTimer;
		/// <summary>
		/// Index of the shown item in items; -1 only transiently, before ShowItem advances to item
		/// 0.
		/// </summary>
		int currentIndex;
		/// <summary>
		/// Backing delegate for the Closed event, updated atomically by its add and remove
		/// accessors.
		/// </summary>
		EventHandler closedHandler;
		/// <summary>
		/// Owns the rotation timer so Dispose releases it.
		/// </summary>
		IContainer components;
		PanelControl panel;
		TransparentButton nextButton;
		TransparentButton previousButton;
		TransparentButton closeButton;
		TableLayoutPanel layoutPanel;
		PictureBox imagePictureBox;
		BorderControl topLine;
		HyperLinkEdit titleLink;
		LabelControl textLabel;

		public FeedBannerControl()
		{
			// Must run first, since it creates the controls configured on the following lines.
			Initialize();
			imagePictureBox.Image =
				ServiceManager.Images.GetImage(47);
			closeButton.Kind = ButtonPredefines.Close;
			previousButton.Kind = ButtonPredefines.Left;
			nextButton.Kind = ButtonPredefines.Right;
			rotateTimer = new Timer();
			// 10000 ms, so titles rotate every 10 seconds.
			rotateTimer.Interval = 10000;
			rotateTimer.Tick += OnTimerTick;
			components.Add(rotateTimer);
		}

		public event EventHandler Closed
		{
			add
			{
				// Compare-exchange loop: build the combined delegate from the value read, swap it
				// in only if the field still holds that value, otherwise retry with the newer
				// value, so concurrent subscriptions are not lost.
				EventHandler current = closedHandler;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Combine(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref closedHandler, updated, expected);
				}
				while (current != expected);
			}

			remove
			{
				// Mirrors add: removal is retried until the field was unchanged between read and
				// swap.
				EventHandler current = closedHandler;
				EventHandler expected;
				do
				{
					expected = current;
					EventHandler updated = (EventHandler)Delegate.Remove(expected, value);
					current = System.Threading.Interlocked.CompareExchange(ref closedHandler, updated, expected);
				}
				while (current != expected);
			}
		}

		/// <summary>
		/// Setting a non-empty list restarts at the first item and starts rotation; a null or empty
		/// list is stored, leaves the shown title untouched and stops rotation.
		/// </summary>
		public List<SyndicationItem> Items
		{
			get
			{
				return items;
			}
			set
			{
				items = value;
				if (items != null && items.Count > 0)
				{
					// Starting at -1 makes the forward step below land on item 0.
					currentIndex = -1;
					ShowItem(true);
					rotateTimer.Start();
				}
				else
				{
					rotateTimer.Stop();
				}
			}
		}

		void OnPreviousClick(object sender, EventArgs e)
		{
			// The timer is not restarted here, so manual navigation ends automatic rotation until
			// Items is set again.
			rotateTimer.Stop();
			// Relies on the previous button being disabled at index 0 so the index stays
			// non-negative.
			ShowItem(false);
		}

		void UpdateButtons()
		{
			// With 3 items: index 0 disables previous, index 1 enables both, index 2 disables
			// next.
			previousButton.Enabled = currentIndex > 0;
			nextButton.Enabled = currentIndex < items.Count - 1;
		}

		void OnNextClick(object sender, EventArgs e)
		{
			rotateTimer.Stop();
			ShowItem(true);
		}

		void OnCloseClick(object sender, EventArgs e)
		{
			// Raises Closed with this control as sender and empty arguments.
			if (closedHandler != null)
			{
				closedHandler(this,System.EventArgs.Empty);
			}
		}

		/// <summary>
		/// Requires a non-empty items list and a target index in range; each shown item must have
		/// at least one link, since Links[0] is read.
		/// </summary>
		void ShowItem(bool forward)
		{
			if (forward)
			{
				currentIndex++;
			}
			else
			{
				currentIndex--;
			}
			titleLink.Text = items[currentIndex].Title.Text;
			// The link's Uri is kept in Tag for OnTitleOpenLink to build the address from.
			titleLink.Tag = items[currentIndex].Links[0].Uri;
			// Button states must be recomputed after every index change because the timer and both
			// handlers rely on them.
			UpdateButtons();
		}

		void OnTimerTick(object sender, EventArgs e)
		{
			// A disabled next button means the last item is shown; with 3 items, index 2 resets to
			// -1 and ShowItem moves to 0.
			if (!nextButton.Enabled)
			{
				currentIndex = -1;
			}
			ShowItem(true);
		}

		void OnTitleOpenLink(object sender, OpenLinkEventArgs e)
		{
			// Marking the event handled stops the editor's own link opening, so only the call
			// below opens the page.
			e.Handled = true;
			Control link = (Control)sender;
			// The stored Uri is formatted into a fixed site address and opened in a new window
			// with the "startpage" argument.
			MiscUtils.OpenLinkNewWindow(ServiceManager.Shell.ProductInfo, string.Format("http://www.devart.com/{0}", link.Tag), "startpage");
		}

		/// <summary>
		/// Disposing components stops and frees the rotation timer; child controls are left to the
		/// base class.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void Initialize()
		{
			components = new Container();
			panel = new PanelControl();
			titleLink = new HyperLinkEdit();
			textLabel = new LabelControl();
			topLine = new BorderControl();
			layoutPanel = new TableLayoutPanel();
			imagePictureBox = new PictureBox();
			nextButton = new TransparentButton();
			previousButton = new TransparentButton();
			closeButton = new TransparentButton();
			// Layout is suspended on all three containers while children are configured and
			// resumed at the end, so layout runs once instead of per change.
			layoutPanel.SuspendLayout();
			panel.SuspendLayout();
			SuspendLayout();

			layoutPanel.Name = "layout";
			layoutPanel.Dock = DockStyle.Fill;
			layoutPanel.Location = new System.Drawing.Point(0, 0);
			// One row and five columns: image, title, previous, next, close; the title column
			// takes the 100% share so it stretches while the others size to content.
			layoutPanel.Controls.Add(imagePictureBox, 0, 0);
			layoutPanel.Controls.Add(titleLink, 1, 0);
			layoutPanel.Controls.Add(previousButton, 2, 0);
			layoutPanel.Controls.Add(nextButton, 3, 0);
			layoutPanel.Controls.Add(closeButton, 4, 0);
			layoutPanel.RowCount = 1;
			layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
			layoutPanel.ColumnCount = 5;
			layoutPanel.ColumnStyles.Add(new ColumnStyle());
			layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			layoutPanel.ColumnStyles.Add(new ColumnStyle());
			layoutPanel.ColumnStyles.Add(new ColumnStyle());
			layoutPanel.ColumnStyles.Add(new ColumnStyle());

			imagePictureBox.Name = "image";
			imagePictureBox.Anchor = AnchorStyles.Left;
			imagePictureBox.Size = new System.Drawing.Size(16, 16);
			imagePictureBox.Margin = new Padding(4, 0, 4, 0);

			nextButton.Name = "btNext";
			nextButton.ImageLocation = ImageLocation.MiddleCenter;
			nextButton.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			nextButton.Margin = new Padding(0, 0, 8, 0);
			nextButton.Size = new System.Drawing.Size(16, 16);
			nextButton.Click += OnNextClick;

			previousButton.Name = "btPred";
			previousButton.ImageLocation = ImageLocation.MiddleCenter;
			previousButton.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			previousButton.Margin = new Padding(0, 0, 0, 0);
			previousButton.Size = new System.Drawing.Size(16, 16);
			previousButton.Click += OnPreviousClick;

			closeButton.Name = "btClose";
			closeButton.ImageLocation = ImageLocation.MiddleCenter;
			closeButton.Anchor = AnchorStyles.Top | AnchorStyles.Left;
			closeButton.Margin = new Padding(0, 0, 0, 0);
			closeButton.Size = new System.Drawing.Size(16, 16);
			closeButton.Click += OnCloseClick;

			topLine.Name = "topLine";
			// A 1-pixel strip docked at the top acts as a separator line above the banner.
			topLine.Dock = DockStyle.Top;
			topLine.Height = 1;

			panel.Name = "panel";
			panel.Padding = new Padding(3, 3, 3, 3);
			panel.Dock = DockStyle.Fill;
			panel.Location = new System.Drawing.Point(0, 0);
			panel.AutoSize = true;
			panel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			panel.BorderStyle = BorderStyles.NoBorder;
			panel.Controls.Add(layoutPanel);
			// Keeps the editor's font family but sets it to 12 points.
			titleLink.Font = new Font(titleLink.Font.FontFamily, 12F);
			titleLink.Name = "lbTitle";
			titleLink.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			titleLink.Margin = new Padding(0, 0, 0, 0);
			titleLink.BorderStyle = BorderStyles.NoBorder;
			titleLink.OpenLink += OnTitleOpenLink;
			textLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			textLabel.Margin = new Padding(0, 0, 0, 0);
			textLabel.Name = "lbText";
			textLabel.AllowHtmlString = true;
			textLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
			// topLine is added after panel, so it is docked first and takes the top row while
			// panel fills the rest.
			Controls.Add(panel);
			Controls.Add(topLine);
			layoutPanel.ResumeLayout(false);
			layoutPanel.PerformLayout();
			panel.ResumeLayout(false);
			panel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
