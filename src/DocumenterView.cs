using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Documenter.Presentation;

/// <summary>
/// What the documentation's screen is doing, which decides the commands it offers.
/// </summary>
internal enum ViewState
{
  Normal,
  Stopping,
  Loading,
  Generating,
  Preview,
  NotConnected
}

/// <summary>
/// The documentation's screen: a toolbar (connections, refresh, generate, the page style) over
/// the tree and the preview, the views the presenter adds, side by side.
/// </summary>
internal class DocumenterView : UserControl
{
  private readonly ToolStrip toolbar = new ToolStrip { Name = "toolbar", GripStyle = ToolStripGripStyle.Hidden };
  private readonly ToolStripButton connections = new ToolStripButton("Connections...", Devart.SytaTor.Documenter.Resources.addconnection) { Name = "connections" };
  private readonly ToolStripButton refresh = new ToolStripButton("Refresh", Devart.SytaTor.Documenter.Resources.refresh) { Name = "refresh" };
  private readonly ToolStripButton generate = new ToolStripButton("Generate...", Devart.SytaTor.Documenter.Resources.Generate) { Name = "generate" };
  private readonly ToolStripComboBox style = new ToolStripComboBox { Name = "style", DropDownStyle = ComboBoxStyle.DropDownList };
  private readonly SplitContainer views = new SplitContainer { Name = "views", Size = new System.Drawing.Size(1000, 700), SplitterDistance = 300, FixedPanel = FixedPanel.Panel1, Dock = DockStyle.Fill };
  private bool selectingStyle;

  public DocumenterView()
  {
    toolbar.Items.AddRange(new ToolStripItem[] { connections, refresh, new ToolStripSeparator(), generate, new ToolStripSeparator(), new ToolStripLabel("Style:"), style });
    Controls.Add(views);
    Controls.Add(toolbar);
  }

  /// <summary>
  /// The styles are the style sheets beside the program.
  /// </summary>
  public void SetPresenter(DocumenterPresenter presenter)
  {
    style.Items.AddRange(presenter.GetBootstrapStyles().Select(Path.GetFileNameWithoutExtension).OrderBy(s => s).ToArray());
    connections.Click += (sender, e) => presenter.ShowConnectionsDialog(null);
    refresh.Click += (sender, e) => presenter.RefreshDocumentAsync();
    generate.Click += (sender, e) => presenter.ShowGenerateDialogAsync();
    style.SelectedIndexChanged += (sender, e) =>
    {
      if (!selectingStyle)
        presenter.SetStyle((string)style.SelectedItem);
    };
  }

  /// <summary>
  /// The tree goes to the left, the preview to the right.
  /// </summary>
  public void AddView(Control view)
  {
    (views.Panel1.Controls.Count == 0 ? views.Panel1 : views.Panel2).Controls.Add(view);
  }

  public void SelectStyle(string name)
  {
    selectingStyle = true;
    style.SelectedItem = name;
    selectingStyle = false;
  }

  public void SetGenerateEnabled(bool enabled)
  {
    generate.Enabled = enabled;
  }

  public void SetRefreshEnabled(bool enabled)
  {
    refresh.Enabled = enabled;
  }

  public void SetConnectionsEnabled(bool enabled)
  {
    connections.Enabled = enabled;
  }

  public void SetStyleEnabled(bool enabled)
  {
    style.Enabled = enabled;
  }

  /// <summary>
  /// The toolbar and the tree; the preview stays usable, with the progress panel it shows.
  /// </summary>
  public void SetEnabled(bool enabled)
  {
    toolbar.Enabled = enabled;
    views.Panel1.Enabled = enabled;
  }
}
