/*
 * Options page for PDF output, binding two checkboxes and a path editor with a browse button to a
 * view model over the document's GenerationOptions. Bind must be called once, before ApplyOptions,
 * because ApplyOptions uses the view model it creates. The timestamp and open-after flags are
 * written straight into the shared options, while the file name stays in the view model until
 * CommitOptions writes it back with the PDF format. The editor's first button shows a preview of
 * the timestamp suffix whenever that option is on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.Model;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace PdfOptions
{
  internal class PdfOptionsPage: ScalableControl, OptionsPages.IOptionsPage
  {
    private CheckEdit chkAppendTimestamp;
    private TableLayoutPanel tlpPathPanel;
    private LabelControl lbPath;
    private ButtonEdit edPath;
    private CheckEdit chkOpen;
    /// <summary>
    /// Null until Bind runs; ApplyOptions dereferences it.
    /// </summary>
    private OptionsViewModel vm;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public PdfOptionsPage()
    {
      InitializeComponent();
      // Runs after InitializeComponent because it overwrites the designer captions on controls
      // that must already exist.
      InitializeMembers();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Bind(DocumenterHost.DesignDocument document)
    {
      // A second Bind throws ArgumentException, so the bindings are never added twice.
      if (vm is not null)
        throw new ArgumentException("Second initialization is not allowed.");

      vm = new OptionsViewModel(document);

      chkAppendTimestamp.DataBindings.Add("Checked", vm, nameof(OptionsViewModel.AppendTimestamp));
      chkOpen.DataBindings.Add("Checked", vm, nameof(OptionsViewModel.OpenAfterGeneration));
      edPath.DataBindings.Add("Text", vm, nameof(OptionsViewModel.FileName));

      // Brings the suffix preview in line with the bound value even if binding raised no
      // CheckedChanged.
      UpdateFileNameEditor();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void ApplyOptions() => vm.CommitOptions();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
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
      this.chkAppendTimestamp.Properties.Caption = "&Append <b>timestamp</b> to the file name";
      this.chkAppendTimestamp.Size = new System.Drawing.Size(202, 19);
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
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "", -1, false, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, "", null, null, true),
            new DevExpress.XtraEditors.Controls.EditorButton()});
      this.edPath.Size = new System.Drawing.Size(379, 20);
      this.edPath.TabIndex = 2;
      this.edPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.EdPath_Button_Click);
      // 
      // lbPath
      // 
      this.lbPath.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
      this.lbPath.Location = new System.Drawing.Point(0, 0);
      this.lbPath.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
      this.lbPath.Name = "lbPath";
      this.lbPath.Size = new System.Drawing.Size(20, 13);
      this.lbPath.TabIndex = 5;
      this.lbPath.Text = "File:";
      // 
      // PdfOptionsPage
      // 
      this.Controls.Add(this.tlpPathPanel);
      this.Name = "PdfOptionsPage";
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
    private void InitializeMembers()
    {
      chkAppendTimestamp.Properties.Caption = DocumenterRes.PdfOptionsPage_chkAppendTimestamp_Properties_Caption;
      chkOpen.Properties.Caption = DocumenterRes.PdfOptionsPage_chkOpen_Properties_Caption;
      lbPath.Text = DocumenterRes.PdfOptionsPage_lbPath_Text;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void chkAppendTimestamp_CheckedChanged(object sender, EventArgs e) => UpdateFileNameEditor();

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void EdPath_Button_Click(object sender, ButtonPressedEventArgs e)
    {
      using (var dialog = new SaveFileDialog())
      {
        dialog.CheckFileExists = false;
        dialog.CheckPathExists = true;
        dialog.RestoreDirectory = true;

        // The expanded text is used only for the check and the initial folder; the file name comes
        // from the raw text, so "%TEMP%\doc.pdf" opens in the expanded TEMP folder with "doc.pdf"
        // preselected.
        var text = Environment.ExpandEnvironmentVariables(edPath.Text);
        if (FileUtils.IsFileOrFolderPathValid(text))
        {
          dialog.InitialDirectory = Path.GetDirectoryName(text);
          dialog.FileName = Path.GetFileName(edPath.Text);
        }

        dialog.Filter = GlossaryRes.PdfFileFilter;

        if (dialog.ShowDialog(this) == DialogResult.OK)
          edPath.Text = dialog.FileName;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void UpdateFileNameEditor()
    {
      // Invariant culture keeps the suffix's digits and separators the same on every locale.
      if (chkAppendTimestamp.Checked)
        edPath.Properties.Buttons[0].Caption = DateTime.Now.ToString("_yyyy-MM-dd_HH-mm-ss", CultureInfo.InvariantCulture);
      else
        edPath.Properties.Buttons[0].Caption = string.Empty;

      // The suffix button is hidden whenever there is no caption to show.
      edPath.Properties.Buttons[0].Visible = !string.IsNullOrEmpty(edPath.Properties.Buttons[0].Caption);
    }

    private class OptionsViewModel: ViewModelBase
    {
      private readonly GenerationOptions options;
      private string defaultFileName;
      private string fileName;
      private string extension = ".pdf";

      [MethodImpl(MethodImplOptions.NoInlining)]
      public OptionsViewModel(DocumenterHost.DesignDocument document)
      {
        options = document.Properties.GetOptions();
        // Default: the Documenter feature folder plus the document moniker with ".pdf" in place of
        // its extension, so "Documentation1.ddoc" becomes "Documentation1.pdf" in that folder.
        defaultFileName = Path.Combine(SytaTorUtils.GetFeatureDefaultPath("Documenter"), Path.GetFileNameWithoutExtension(document.Moniker)) + extension;

        // An empty or invalid stored name falls back to the default; a name saved for another
        // format gets its extension replaced with ".pdf".
        if (string.IsNullOrEmpty(options.FileName) || !FileUtils.IsFileOrFolderPathValid(options.FileName))
          FileName = defaultFileName;
        else if (options.FileFormat == FileFormat.Pdf)
          FileName = options.FileName;
        else
          FileName = Path.ChangeExtension(options.FileName, extension);
      }

      #region Properties

      public string FileName
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => fileName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
          // Notifies only on a real change, so setting the same value does not trigger a binding
          // refresh.
          if (fileName != value)
          {
            fileName = value;
            OnPropertyChanged(nameof(FileName));
          }
        }
      }

      public bool AppendTimestamp
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => options.AppendTimestamp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
          // Changes go straight into the shared options object and persist even if CommitOptions
          // is never called.
          if (options.AppendTimestamp != value)
          {
            options.AppendTimestamp = value;
            OnPropertyChanged(nameof(AppendTimestamp));
          }
        }
      }

      public bool OpenAfterGeneration
      {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => options.OpenAfterGeneration;

        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
          if (options.OpenAfterGeneration != value)
          {
            options.OpenAfterGeneration = value;
            OnPropertyChanged(nameof(OpenAfterGeneration));
          }
        }
      }

      #endregion

      /// <summary>
      /// Trims before storing, so " C:\out\a.pdf " is saved as "C:\out\a.pdf".
      /// </summary>
      [MethodImpl(MethodImplOptions.NoInlining)]
      public void CommitOptions()
      {
        // Forcing Pdf means the next view model built from these options keeps the stored name
        // unchanged instead of swapping its extension.
        options.FileFormat = FileFormat.Pdf;
        options.FileName = fileName.Trim();
      }
    }
  }
}
