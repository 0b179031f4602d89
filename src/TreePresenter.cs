using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.ViewModel;
using Documenter.Presentation;

/// <summary>
/// The documentation's tree: the cover page and the servers with their databases, a database's
/// folders and objects once it is described (when it is selected or expanded). A check or an
/// uncheck goes to the node's subtree, its owners show whether all, some or none of theirs are
/// checked, and the models are included as their nodes; every changed node is published.
/// </summary>
internal class TreePresenter
{
  private readonly IIocContainer container;
  private readonly Devart.SytaTor.Documenter.Views.TreeView view;
  private readonly DocumenterPresenter presenter;
  private readonly List<TreeNodeViewModel> roots = new List<TreeNodeViewModel>();
  private readonly HashSet<TreeNodeViewModel> describing = new HashSet<TreeNodeViewModel>();
  private IDataConnection[] connections = new IDataConnection[0];
  private TreeNodeViewModel selected;

  public TreePresenter(IIocContainer container, Devart.SytaTor.Documenter.Views.TreeView view, DocumenterPresenter presenter)
  {
    this.container = container;
    this.view = view;
    this.presenter = presenter;
  }

  /// <summary>
  /// Shows the tree of the model and selects the cover page.
  /// </summary>
  public void Load(DocModel model, IDataConnection[] connections, string[] initialDatabases)
  {
    this.connections = connections;
    TreeViewModel tree = container.Resolve<IDocumentTreeBuilder>().Build(model, initialDatabases);
    roots.Clear();
    roots.Add(tree.CoverPage);
    roots.Add(tree.ServersPage);
    selected = null;
    foreach (TreeNodeViewModel root in roots)
      ApplyChecks(root);
    view.Fill(roots);
    view.Select(tree.CoverPage);
  }

  public IEnumerable<TreeNodeViewModel> GetNodes()
  {
    return roots.SelectMany(Subtree).ToArray();
  }

  public bool IsLoaded()
  {
    return roots.Count > 0;
  }

  public DocModel GetSelectedModel()
  {
    return selected?.DocModel;
  }

  public void SetEnabled(bool enabled)
  {
    view.Enabled = enabled;
  }

  /// <summary>
  /// Selects the node of the model with the uid, if the tree shows it.
  /// </summary>
  public void NavigateTo(string uid)
  {
    TreeNodeViewModel node = GetNodes().FirstOrDefault(n => n.Uid == uid);
    if (node != null)
      view.Select(node);
  }

  /// <summary>
  /// A connection the tree shows was changed: the documentation loads again.
  /// </summary>
  public void UpdateConnection(IDataConnection connection)
  {
    if (connections.Contains(connection))
      presenter.RefreshDocumentAsync();
  }

  public void Clear()
  {
    roots.Clear();
    selected = null;
    connections = new IDataConnection[0];
    view.Clear();
  }

  internal void OnNodeSelected(TreeNodeViewModel node)
  {
    selected = node;
    ShowDatabase(node);
    ServiceManager.Events.GetEvent<SelectedNodeChangedEvent>().Publish(Tuple.Create(this, node));
  }

  internal void OnNodeExpanding(TreeNodeViewModel node)
  {
    if (node != null)
      ShowDatabase(node);
  }

  internal void OnNodeChecked(TreeNodeViewModel node, bool isChecked)
  {
    CheckState state = isChecked ? CheckState.Checked : CheckState.Unchecked;
    foreach (TreeNodeViewModel child in Subtree(node).Skip(1))
    {
      child.CheckState = state;
      child.Checked = isChecked;
      child.DocModel.Included = isChecked;
    }
    node.CheckState = state;
    node.DocModel.Included = isChecked;
    Publish(node);
    for (TreeNodeViewModel owner = node.Parent; owner != null && GetState(owner) != owner.CheckState; owner = owner.Parent)
    {
      owner.CheckState = GetState(owner);
      owner.DocModel.Included = owner.CheckState != CheckState.Unchecked;
      Publish(owner);
    }
    view.UpdateChecks();
  }

  private void Publish(TreeNodeViewModel node)
  {
    ServiceManager.Events.GetEvent<TreeNodeRenameEvent>().Publish(Tuple.Create(this, node));
  }

  /// <summary>
  /// A database node without children gets those of its model, described first if it is not
  /// (a generation may have described it).
  /// </summary>
  private void ShowDatabase(TreeNodeViewModel node)
  {
    if (node.DocModel.ObjectType != "Database" || node.Nodes.Count > 0 || describing.Contains(node))
      return;
    if (node.DocModel.GetProperty("Described") == null)
      Describe(node);
    else
      AddNodes(node);
  }

  private void AddNodes(TreeNodeViewModel node)
  {
    container.Resolve<IDatabaseTreeBuilder>().Build(node, node.DocModel);
    ApplyChecks(node);
    view.AddNodes(node);
  }

  /// <summary>
  /// The progress panel shows the description; one that fails or is stopped leaves the node as
  /// it was, to try again.
  /// </summary>
  private async void Describe(TreeNodeViewModel node)
  {
    describing.Add(node);
    try
    {
      await presenter.BuildModelAsync(node.DocModel);
    }
    catch (Exception exc)
    {
      if (!(exc is OperationCanceledException))
        ServiceManager.HandleException(this, exc);
      return;
    }
    finally
    {
      describing.Remove(node);
    }
    if (!GetNodes().Contains(node))
      return;
    AddNodes(node);
    if (selected == node)
      ServiceManager.Events.GetEvent<SelectedNodeChangedEvent>().Publish(Tuple.Create(this, node));
  }

  /// <summary>
  /// Nodes with children take their state from them; the models are included as their nodes.
  /// </summary>
  private static void ApplyChecks(TreeNodeViewModel node)
  {
    foreach (TreeNodeViewModel child in node.Nodes)
      ApplyChecks(child);
    node.CheckState = node.Nodes.Count > 0 ? GetState(node) : node.Checked ? CheckState.Checked : CheckState.Unchecked;
    node.Checked = node.CheckState != CheckState.Unchecked;
    node.DocModel.Included = node.Checked;
  }

  private static CheckState GetState(TreeNodeViewModel node)
  {
    if (node.Nodes.All(n => n.CheckState == CheckState.Checked))
      return CheckState.Checked;
    return node.Nodes.All(n => n.CheckState == CheckState.Unchecked) ? CheckState.Unchecked : CheckState.Indeterminate;
  }

  private static IEnumerable<TreeNodeViewModel> Subtree(TreeNodeViewModel node)
  {
    return new[] { node }.Concat(node.Nodes.SelectMany(Subtree));
  }
}
