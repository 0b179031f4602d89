using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;

/// <summary>
/// The studio's connections that the provider documents, with the ones a documentation uses
/// checked; a connection added through the provider's connection dialog is checked too.
/// </summary>
internal class ConnectionSelection
{
  private readonly IConnectionController controller;
  private readonly List<IDataConnection> connections = new List<IDataConnection>();
  private readonly HashSet<IDataConnection> selected = new HashSet<IDataConnection>();

  private ConnectionSelection(IConnectionController controller)
  {
    this.controller = controller;
  }

  /// <summary>
  /// A connection whose server can't be asked now is listed all the same: loading it tells why
  /// it fails.
  /// </summary>
  public static ConnectionSelection Create(IIocContainer container, IDataConnection[] used)
  {
    ConnectionSelection selection = new ConnectionSelection(container.Resolve<IConnectionController>());
    foreach (IDataConnection connection in ServiceManager.GetService<IDataConnectionService>().Connections)
    {
      bool supported;
      try
      {
        supported = selection.controller.IsSupported(connection);
      }
      catch (Exception)
      {
        supported = true;
      }
      if (supported)
        selection.connections.Add(connection);
    }
    foreach (IDataConnection connection in used ?? new IDataConnection[0])
      selection.SetSelected(connection, true);
    return selection;
  }

  public IList<IDataConnection> Connections
  {
    get { return connections; }
  }

  public bool IsSelected(IDataConnection connection)
  {
    return selected.Contains(connection);
  }

  public void SetSelected(IDataConnection connection, bool value)
  {
    if (!connections.Contains(connection))
      connections.Add(connection);
    if (value)
      selected.Add(connection);
    else
      selected.Remove(connection);
  }

  /// <summary>
  /// The connection the user adds, selected; null when the dialog is cancelled.
  /// </summary>
  public IDataConnection AddConnection()
  {
    IDataConnection connection = controller.NewConnection();
    if (connection != null)
      SetSelected(connection, true);
    return connection;
  }

  /// <summary>
  /// In the order of the list.
  /// </summary>
  public IEnumerable<IDataConnection> GetSelectedConnections()
  {
    return connections.Where(selected.Contains).ToArray();
  }
}

/// <summary>
/// Asks which connections a documentation covers.
/// </summary>
internal class ConnectionsForm : Form
{
  private readonly ConnectionSelection selection;
  private readonly CheckedListBox list = new CheckedListBox { Name = "connections", Location = new Point(12, 30), Size = new Size(300, 184), CheckOnClick = true };

  public ConnectionsForm(ConnectionSelection selection)
  {
    this.selection = selection;
    Text = "Connections";
    FormBorderStyle = FormBorderStyle.FixedDialog;
    MinimizeBox = MaximizeBox = false;
    ShowInTaskbar = false;
    StartPosition = FormStartPosition.CenterParent;
    ClientSize = new Size(420, 226);
    Button add = new Button { Name = "add", Text = "&Add...", Location = new Point(324, 30), Width = 84, Image = Devart.SytaTor.Documenter.Resources.addconnection, ImageAlign = ContentAlignment.MiddleLeft };
    Button ok = new Button { Name = "ok", Text = "OK", Location = new Point(324, 158), Width = 84, DialogResult = DialogResult.OK };
    Button cancel = new Button { Name = "cancel", Text = "Cancel", Location = new Point(324, 190), Width = 84, DialogResult = DialogResult.Cancel };
    add.Click += (sender, e) =>
    {
      if (selection.AddConnection() != null)
        Fill();
    };
    list.ItemCheck += (sender, e) => selection.SetSelected(selection.Connections[e.Index], e.NewValue == CheckState.Checked);
    Controls.AddRange(new Control[] { new Label { Text = "Choose the connections to document:", Location = new Point(12, 9), AutoSize = true }, list, add, ok, cancel });
    AcceptButton = ok;
    CancelButton = cancel;
    Fill();
  }

  private void Fill()
  {
    list.Items.Clear();
    foreach (IDataConnection connection in selection.Connections)
      list.Items.Add(connection.Name, selection.IsSelected(connection));
  }
}
