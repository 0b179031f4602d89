/*
 * Builds an options page where the user picks the output folder for HTML documentation and sets
 * two flags: append a timestamp, and open the result after generation. The constructor only builds
 * the controls and loads their texts. BindOptions must then run once with a DesignDocument to
 * create the view model and bind the controls to it. The checkbox flags are written into the
 * document's generation options as they change. The folder text stays in the view model until
 * ApplyOptions calls SaveOptions. Ticking the timestamp box shows a preview suffix on the path
 * editor.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using OptionsPages;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.Model;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;

using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Devart.Shell.Common;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Globalization;

namespace HtmlOptions {
  using DocumenterHost;

  class HtmlOptionsPage : ScalableControl, IOptionsPage {
    /// <summary>
    /// Wraps GenerationOptions for data binding; AppendTimestamp and OpenAfterGeneration write
    /// straight into options, while Directory is held locally until SaveOptions.
    /// </summary>
    class HtmlOptionsViewModel : ViewModelBase {
      /// <summary>
      /// Object returned by GetOptions; the two flag properties read and write it directly, and
      /// SaveOptions writes the folder and format into it.
      /// </summary>
      private Devart.SytaTor.Documenter.Model.GenerationOptions options;
      /// <summary>
      /// Read only in the constructor, as the fallback folder.
      /// </summary>
      private string defaultDirectory;
      private string directory;

      [MethodImpl(MethodImplOptions.NoInlining)]
      public HtmlOptionsViewModel(DesignDocument document) {
        options = document.Properties.GetOptions();
        // Fallback folder: the Documenter default path plus the document moniker without
        // extension.
        defaultDirectory = Path.Combine(SytaTorUtils.GetFeatureDefaultPath("Documenter"), Path.GetFileNameWithoutExtension(document.Moniker));
        // An empty or invalid stored name is ignored entirely, so the page starts at
        // defaultDirectory rather than at a partly usable path.
        if(string.IsNullOrEmpty(options.FileName) || !FileUtils.IsFileOrFolderPathValid(options.FileName)) {
          Directory = defaultDirectory;
        } else {
          // With autodetected format the stored name is used as a folder as is; otherwise the
          // stored file name minus its extension becomes the folder, e.g. C:\docs\db.pdf gives
          // C:\docs\db.
          if(options.FileFormat == FileFormat.AutodetectFromFileExtension)
            Directory = options.FileName;
          else
            Directory = Path.Combine(Path.GetDirectoryName(options.FileName), Path.GetFileNameWithoutExtension(options.FileName));
        }
      }

      /// <summary>
      /// Bound to edPath's Text, so this value is whatever the user typed or picked, unexpanded and
      /// untrimmed until SaveOptions.
      /// </summary>
      public string Directory {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
          return directory;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set {
          // Raised only on a real change so the two-way binding with edPath does not loop.
          if(directory != value) {
            directory = value;
            OnPropertyChanged("Directory");
          }
        }
      }

      /// <summary>
      /// Unlike Directory, this change lands in options at once, without waiting for SaveOptions.
      /// </summary>
      public bool AppendTimestamp {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
          return options.AppendTimestamp;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set {
          if(options.AppendTimestamp != value) {
            options.AppendTimestamp = value;
            OnPropertyChanged("AppendTimestamp");
          }
        }
      }

      public bool OpenAfterGeneration {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get {
          return options.OpenAfterGeneration;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        set {
          if(options.OpenAfterGeneration != value) {
            options.OpenAfterGeneration = value;
            OnPropertyChanged("OpenAfterGeneration");
          }
        }
      }

      /// <summary>
      /// Trimming removes surrounding spaces, e.g. " C:\docs " becomes "C:\docs".
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void SaveOptions() {
        // Always saves the format as Html, whatever format was stored before.
        options.FileName = directory.Trim();
        options.FileFormat = Devart.SytaTor.Documenter.FileFormat.Html;
      }
    }
    
    /// <summary>
    /// Stays null until BindOptions runs, so ApplyOptions needs BindOptions to have been called
    /// first.
    /// </summary>
    private HtmlOptionsViewModel viewModel;
    private CheckEdit chkAppendTimestamp;
   
    private TableLayoutPanel tlpPathPanel;
    private LabelControl lbPath;
    private ButtonEdit edPath;
    private CheckEdit chkOpen;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public HtmlOptionsPage() {
      // InitText must follow InitializeComponent, since it replaces the designer's hard-coded
      // captions with resource strings.
      InitializeComponent();
      InitText();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BindOptions(DesignDocument document) {
      // Bindings are added once; a second call would bind the controls twice.
      if (viewModel != null)
        throw new ArgumentException("Second initialization is not allowed.");

      viewModel = new HtmlOptionsViewModel(document);

      chkAppendTimestamp.DataBindings.Add("Checked", viewModel, "AppendTimestamp");
      chkOpen.DataBindings.Add("Checked", viewModel, "OpenAfterGeneration");           
      // The path editor is bound last, after the view model has already settled Directory from the
      // stored options or the default.
      edPath.DataBindings.Add("Text", viewModel, "Directory");

      // The checkbox is bound silently, so the timestamp caption is refreshed by hand here.
      AppendTimestampChanged();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyOptions() {
      viewModel.SaveOptions();
    }

    /// <summary>
    /// Lays out a one-column table of four rows: folder label, path editor, timestamp checkbox and
    /// open checkbox. The path editor gets two buttons, the first of which later carries the
    /// timestamp preview.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent() {
      DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
      this.chkAppendTimestamp = new DevExpress.XtraEditors.CheckEdit();
      this.tlpPathPanel = new System.Windows.Forms.TableLayoutPanel();
      this.chkOpen = new DevExpress.XtraEditors.CheckEdit();
      this.edPath = new DevExpress.XtraEditors.ButtonEdit();
      this.lbPath = new DevExpress.XtraEditors.LabelControl();
      ((System.ComponentModel.ISupportInitialize)(this.chkAppendTimestamp)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkAppendTimestamp.Properties)).BeginInit();
      this.tlpPathPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.chkOpen)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkOpen.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edPath)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edPath.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // chkAppendTimestamp
      // 
      this.chkAppendTimestamp.Location = new System.Drawing.Point(0, 53);
      this.chkAppendTimestamp.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
      this.chkAppendTimestamp.Name = "chkAppendTimestamp";
      this.chkAppendTimestamp.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
      this.chkAppendTimestamp.Properties.AutoWidth = true;
      this.chkAppendTimestamp.Properties.Caption = "&Append <b>timestamp</b> to the folder name";
      this.chkAppendTimestamp.Size = new System.Drawing.Size(231, 19);
      this.chkAppendTimestamp.TabIndex = 11;
      this.chkAppendTimestamp.CheckedChanged += new System.EventHandler(this.chkAppendTimestamp_CheckedChanged);
      // 
      // tlpPathPanel
      // 
      this.tlpPathPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpPathPanel.ColumnCount = 1;
      this.tlpPathPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpPathPanel.Controls.Add(this.chkOpen, 0, 3);
      this.tlpPathPanel.Controls.Add(this.edPath, 0, 1);
      this.tlpPathPanel.Controls.Add(this.chkAppendTimestamp, 0, 2);
      this.tlpPathPanel.Controls.Add(this.lbPath, 0, 0);
      this.tlpPathPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpPathPanel.Location = new System.Drawing.Point(0, 0);
      this.tlpPathPanel.Name = "tlpPathPanel";
      this.tlpPathPanel.RowCount = 4;
      this.tlpPathPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpPathPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpPathPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpPathPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpPathPanel.Size = new System.Drawing.Size(379, 156);
      this.tlpPathPanel.TabIndex = 3;
      // 
      // chkOpen
      // 
      this.chkOpen.Location = new System.Drawing.Point(0, 80);
      this.chkOpen.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
      this.chkOpen.Name = "chkOpen";
      this.chkOpen.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
      this.chkOpen.Properties.AutoWidth = true;
      this.chkOpen.Properties.Caption = "<b>&Open</b> documentation after generation";
      this.chkOpen.Size = new System.Drawing.Size(207, 19);
      this.chkOpen.TabIndex = 12;
      // 
      // edPath
      // 
      this.edPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.edPath.Location = new System.Drawing.Point(0, 17);
      this.edPath.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.edPath.Name = "edPath";
      this.edPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, false, true, false, DevExpress.XtraEditors.ImageLocation.MiddleLeft, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, true),
            new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edPath.Size = new System.Drawing.Size(379, 20);
      this.edPath.TabIndex = 2;
      this.edPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.edPath_ButtonClick);
      // 
      // lbPath
      // 
      this.lbPath.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbPath.Location = new System.Drawing.Point(0, 0);
      this.lbPath.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
      this.lbPath.Name = "lbPath";
      this.lbPath.Size = new System.Drawing.Size(48, 13);
      this.lbPath.TabIndex = 5;
      this.lbPath.Text = "Folder:";
      // 
      // HtmlOptionsPage
      // 
      this.Controls.Add(this.tlpPathPanel);
      this.Name = "HtmlOptionsPage";
      this.Size = new System.Drawing.Size(379, 156);
      ((System.ComponentModel.ISupportInitialize)(this.chkAppendTimestamp.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkAppendTimestamp)).EndInit();
      this.tlpPathPanel.ResumeLayout(false);
      this.tlpPathPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.chkOpen.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkOpen)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edPath.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edPath)).EndInit();
      this.ResumeLayout(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitText() {
      // These assignments overwrite the captions set in InitializeComponent.
      this.chkAppendTimestamp.Properties.Caption = Devart.SytaTor.DocumenterRes.HtmlOptionsPage_chkAppendTimestamp_Properties_Caption;
      this.lbPath.Text = Devart.SytaTor.DocumenterRes.HtmlOptionsPage_lbPath_Text;
      this.chkOpen.Properties.Caption = Devart.SytaTor.DocumenterRes.HtmlOptionsPage_chkOpen_Properties_Caption;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void edPath_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e) {
      var directorySelector = new FolderBrowserDialogExtended();
      // Environment variables in the typed path are expanded for the dialog only; edPath keeps the
      // unexpanded text unless a folder is picked.
      directorySelector.DirectoryPath = Environment.ExpandEnvironmentVariables(edPath.Text);
      if(directorySelector.ShowDialog(this) == DialogResult.OK) {
        // The picked path replaces any text in edPath, including unexpanded variables.
        edPath.Text = directorySelector.DirectoryPath;
      }
    }
      
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void chkAppendTimestamp_CheckedChanged(object sender, EventArgs e) {
      AppendTimestampChanged();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void AppendTimestampChanged() {
      if(chkAppendTimestamp.Checked) {
        // The suffix shows the time of the tick, e.g. _2024-03-05_14-07-09; it is only a preview
        // and is not stored in the options.
        edPath.Properties.Buttons[0].Caption = DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture);
      } else {
        edPath.Properties.Buttons[0].Caption = string.Empty;
      }
      // The first button is a caption-only glyph; it is hidden whenever the suffix is empty.
      edPath.Properties.Buttons[0].Visible = !string.IsNullOrEmpty(edPath.Properties.Buttons[0].Caption);
    }
  }
}
