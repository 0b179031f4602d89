/*
 * Builds the application's start page from a header, a table with shortcut buttons, a recent-files
 * list and a feedback button, plus an optional news banner at the bottom. The constructor creates
 * and places every control and starts an asynchronous feed download. The base page calls the
 * override hooks to fill the file list, arrange the shortcut buttons and apply skin colours. When
 * the files panel resizes, the table is resized to fit between the header and the news banner. If
 * the feed loads, the banner replaces the footer until the user closes it.
 */
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.SytaTor;
using DevExpress.XtraEditors;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.ServiceModel.Syndication;
using System.Xml;
using System.ComponentModel;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace StartPage {

    internal sealed class StartPageView : ContentPageBase {
        #region Fields

        /// <summary>
        /// Created once in the constructor and shared by the title label.
        /// </summary>
        private System.Drawing.Font titleLabelFont;
        private RecentDocumentsList fileList;
        private DocumentToolbar shortcutsPanel;
        private int maxHeight;
        private FeedBanner.FeedBannerControl rssNewsPanel;
        private TableLayoutPanel layoutPanel;
        private DevExpress.XtraEditors.LabelControl titleLabel;

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// All controls are created between SuspendLayout and ResumeLayout(false), so the form does
        /// not lay itself out again after each control is added.
        /// </summary>
        public StartPageView() {
            WinUtils.FixFPU();

            titleLabelFont = new System.Drawing.Font(VisualStyleConstants.FontUI.FontFamily, 14F);

            // Although the name refers to the feed, this value sets the shortcut panel's width:
            // 300 px with large system fonts, otherwise 240 px.
            int rssFeedWidth = WinUtils.SystemHasLargeFonts ? 300 : 240;
            SuspendLayout();

            InitializeHeader("header.png", "header_colorstripe.png", "footer.png", "footer_colorstripe.png", "devart.png", AnchorStyles.Top | AnchorStyles.Right);

            HelpKeyword = CommonHelpKeywords.HelpContents;
            IProductInfo product = ServiceManager.Shell.ProductInfo;
            // Header buttons sit at fixed x positions 560, 625, 690 and 755, 65 px apart, with Buy
            // at 840 anchored right. Help is given no URL and runs the ShowContents command on
            // click instead.
            InitializeHeaderButton(560, 28, "btn_Help.png", "btn_Help_hot.png", null, AnchorStyles.Top | AnchorStyles.Left, true)
                .Click += (sender, e) => ServiceManager.Commands.InvokeCommand("ShowContents", "Help", null);
            InitializeHeaderButton(625, 28, "btn_Support.png", "btn_Support_hot.png", product.GetString(ProductInfoString.Product_Support_WW), AnchorStyles.Top | AnchorStyles.Left, true);
            InitializeHeaderButton(690, 28, "btn_Blog.png", "btn_Blog_hot.png", product.GetString(ProductInfoString.Product_Blog_Url), AnchorStyles.Top | AnchorStyles.Left, true);
            InitializeHeaderButton(755, 28, "btn_Forum.png", "btn_Forum_hot.png", product.GetString(ProductInfoString.Product_Forum_Url), AnchorStyles.Top | AnchorStyles.Left, true);
            InitializeHeaderButton(840, 34, "btn_Buy.png", "btn_Buy_hot.png", product.GetString(ProductInfoString.Product_Buy_WW), AnchorStyles.Top | AnchorStyles.Right, true);
            // Gets position 0,0 because the table places it, in column 3 across both rows.
            FeedbackButton feedbackBtn = InitializeHeaderButton(0, 0, "btn_Feedback.png", "btn_Feedback_hot.png",
                product.GetString(ProductInfoString.Product_Feedback_WW), AnchorStyles.Left);
            feedbackBtn.Margin = new Padding(0);

            titleLabel = new DevExpress.XtraEditors.LabelControl {
                Font = titleLabelFont,
                Text = StudioRes.StartPageControl_filesContent_Text,
                AutoSize = true,
                Anchor = AnchorStyles.Top | AnchorStyles.Left,
                Margin = new Padding(12, 16, 0, 24)
            };

            // Images and the .ddoc icon are read from the entry assembly, not from the assembly
            // that holds this class.
            Assembly ownerAssembly = Assembly.GetEntryAssembly();
            // The resolver lets the list ask this page for a custom icon for each recent file
            // path.
            fileList = new RecentDocumentsList(null, new PathResolution.PathResolver(GetFileThumbnailCallback)) {
                Margin = new Padding(8, 0, 4, 0),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
            };

            shortcutsPanel = new DocumentToolbar(null, null, 8) {
                Width = rssFeedWidth,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left
            };
            shortcutsPanel.SetTitleFontSize(20);
            shortcutsPanel.Margin = new Padding(16, 0, 0, 0);
            Image image = MiscUtils.GetBitmap(ownerAssembly, "new_documenter.png");
            // The numeric arguments 10 and 20 give Documenter and Open their relative order.
            shortcutsPanel.AddButton("Documenter", "Documenter", null, 10, image, null);
            image = MiscUtils.GetBitmap(ownerAssembly, "open_file.png");
            shortcutsPanel.AddButton("Open", "Standard", null, 20, image, null);

            BorderControl line = new BorderControl {
                Name = "line",
                Margin = new Padding(0),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left,
                Width = 1,
            };

            // The grid has four columns: 0 shortcuts, 1 a 1 px divider, 2 the title over the file
            // list, 3 feedback. The shortcuts, divider and feedback span both rows.
            layoutPanel = new TableLayoutPanel {
                Name = "layout",
            };
            layoutPanel.Controls.Add(feedbackBtn, 3, 0);
            layoutPanel.Controls.Add(titleLabel, 2, 0);
            layoutPanel.Controls.Add(fileList, 2, 1);
            layoutPanel.SetRowSpan(feedbackBtn, 2);
            if (shortcutsPanel != null) {
                layoutPanel.Controls.Add(line, 1, 0);
                layoutPanel.Controls.Add(shortcutsPanel, 0, 0);
                layoutPanel.SetRowSpan(shortcutsPanel, 2);
                layoutPanel.SetRowSpan(line, 2);
            }
            // Row 0 sizes itself to the title. Row 1 takes the remaining height for the file list.
            layoutPanel.RowStyles.Add(new RowStyle());
            layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            // Only column 2 stretches at 100%; the other columns size to their content.
            layoutPanel.ColumnStyles.Add(new ColumnStyle());
            layoutPanel.ColumnStyles.Add(new ColumnStyle());
            layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layoutPanel.ColumnStyles.Add(new ColumnStyle());

            GetFilesContentPanel().Controls.Add(layoutPanel);

            // The table is sized by hand in the handler below, because it has no Dock or Anchor.
            GetFilesContentPanel().SizeChanged += new EventHandler(filesContentPanelOnSizeChanged);

            rssNewsPanel = new FeedBanner.FeedBannerControl() {
                Name = "rssNewsPanel",
                Dock = DockStyle.Bottom,
                Visible = false
            };
            // Closing the banner brings the footer back into the space it used.
            rssNewsPanel.Closed += (sender, e) => {
                rssNewsPanel.Visible = false;
                GetFooterPanel().Visible = true;
            };
            Controls.Add(rssNewsPanel);

            BackgroundWorker rssBackgroundLoader = new BackgroundWorker();
            // Runs on a worker thread so that a slow or unreachable feed does not block the page.
            // Ignoring DTDs lets feeds that declare one be read instead of throwing.
            rssBackgroundLoader.DoWork += (sender, e) => {
                e.Result = SyndicationFeed.Load(XmlReader.Create("http://news.example/RssNews.ashx",
                    new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore }));
            };
            // Runs after the download ends. Any load error is dropped, so the banner stays hidden
            // and the footer stays visible.
            rssBackgroundLoader.RunWorkerCompleted += (sender, e) => {
                if (e.Error != null)
                    return;
                SyndicationFeed syndicationFeed = e.Result as SyndicationFeed;
                if (syndicationFeed != null) {
                    ShowNewsFeed(new List<SyndicationItem>(syndicationFeed.Items));
                }
            };
            rssBackgroundLoader.RunWorkerAsync();

            ResumeLayout(false);
        }

        #endregion Constructors and Destructors

        #region Properties

        protected override int MinWidth {
            get { return 1100; }
        }

        protected override int MinHeight {
            // Allows 97 px for each recent item below the list's top, capped at maxHeight. For
            // example, a top of 60 with 4 items gives 448 unless the cap is lower.
            get { return Math.Min(fileList.Top + fileList.ItemCount * 97, maxHeight); }
        }
        #endregion Properties

        #region Methods

        protected override void DoFillContent() {
            // Called by the base page to fill the recent-files list.
            fileList.Fill();
        }

        protected override void DoArrangeContent() {
            if (shortcutsPanel != null)
                shortcutsPanel.ArrangeButtons();
        }

        /// <summary>
        /// Re-applies colours from the active skin each time the default style changes.
        /// </summary>
        protected override void OnDefaultStyleChanged(IVisualStyleService style) {
            BackColor = style.GetColor(SkinColors.DocumentTextBack);
            var fileListColors = new ListColorScheme {
                CardSeparatorColor = style.GetColor(SkinColors.ControlBack3)
            };

            titleLabel.ForeColor = style.GetColor(SkinColors.ControlText1);
            // The header uses the main text colour at alpha 200 of 255, so it looks slightly faded
            // and stays the same on hover and press.
            fileListColors.HeaderTextColor = fileListColors.HeaderTextColorHover = fileListColors.HeaderTextColorPressed =
                Color.FromArgb(200, style.GetColor(SkinColors.ControlText1));
            // Transparent gradient ends remove the band between the header and the list body.
            fileListColors.HeaderBeforeBodyGradientFrom = fileListColors.HeaderBeforeBodyGradientTo = Color.Transparent;
            fileListColors.ItemNormalColor = style.GetColor(SkinColors.ControlBack1);
            fileListColors.ItemHoverColor = style.GetColor(SkinColors.DataSelectedBack);

            fileList.SetColors(fileListColors);
            if (shortcutsPanel != null) {
                // Copies the page background set above, so this must run after BackColor is
                // assigned.
                shortcutsPanel.BackColor = BackColor;
                shortcutsPanel.SetTextColor(style.GetColor(SkinColors.ControlText1));
                shortcutsPanel.SetSeparatorColor(style.GetColor(SkinColors.ControlBack3));
            }
        }

        /// <summary>
        /// Hides the footer and shows the banner at the height that the resize handler also takes
        /// away from the table.
        /// </summary>
        private void ShowNewsFeed(List<SyndicationItem> feeds) {
            GetFooterPanel().Visible = false;
            rssNewsPanel.Items = feeds;
            rssNewsPanel.Height = GetRssFeedHeight();
            rssNewsPanel.Visible = true;
        }

        /// <summary>
        /// Gets the file list item with the special icon for documenter files.
        /// </summary>
        private DocumentItem GetFileThumbnailCallback(string filePath) {
            // A path with no extension returns null, so the list falls back to its default item.
            string ext = Path.GetExtension(filePath);
            if (string.IsNullOrEmpty(ext)) {
                return null;
            }

            // The comparison ignores case, so "Report.DDOC" also matches. Any other extension
            // returns null.
            if (ext.ToLowerInvariant() == ".ddoc")
                return new DocumentItem(filePath, MiscUtils.GetBitmap(Assembly.GetEntryAssembly(), "documenter_file.png"));

            return null;
        }

        private void filesContentPanelOnSizeChanged(object sender, EventArgs e) {
            if (GetFooterPanel() != null) {
                // Places the table just under the header and makes it as tall as what is left. For
                // example, content height 800, header 100 and feed height 120 give 580.
                layoutPanel.Location = new Point(0, GetHeaderHeight());
                layoutPanel.Size = new Size(GetFilesContentPanel().Width,
                    GetFilesContentPanel().Height - GetHeaderHeight() - GetRssFeedHeight());
            }
        }

        #endregion Methods
    }
}
