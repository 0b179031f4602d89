using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Devart.SytaTor.Documenter.ViewModel;

namespace Devart.SytaTor.Documenter.Views
{
	/// <summary>
	/// The documentation's tree with a check box on each node; it shows the presenter's nodes
	/// and tells it what the user selects, checks and expands. A node whose children are not
	/// known yet shows a placeholder child until they are added.
	/// </summary>
	internal class TreeView : UserControl
	{
		private readonly System.Windows.Forms.TreeView tree = new System.Windows.Forms.TreeView { Name = "tree", Dock = DockStyle.Fill, CheckBoxes = true, HideSelection = false };
		private TreePresenter presenter;

		public TreeView()
		{
			// The placeholder child has no model and is passed over.
			tree.AfterSelect += (sender, e) =>
			{
				if (e.Node.Tag != null)
					presenter.OnNodeSelected((TreeNodeViewModel)e.Node.Tag);
			};
			// Checks made by the program come with no action; only the user's are passed on.
			tree.AfterCheck += (sender, e) =>
			{
				if (e.Action != TreeViewAction.Unknown && e.Node.Tag != null)
					presenter.OnNodeChecked((TreeNodeViewModel)e.Node.Tag, e.Node.Checked);
			};
			tree.BeforeExpand += (sender, e) => presenter.OnNodeExpanding((TreeNodeViewModel)e.Node.Tag);
			Controls.Add(tree);
		}

		internal void SetPresenter(TreePresenter value)
		{
			presenter = value;
		}

		internal void Fill(IEnumerable<TreeNodeViewModel> nodes)
		{
			tree.BeginUpdate();
			tree.Nodes.Clear();
			foreach (TreeNodeViewModel node in nodes)
				tree.Nodes.Add(CreateNode(node));
			tree.EndUpdate();
		}

		/// <summary>
		/// Shows the node's children in place of what it showed.
		/// </summary>
		internal void AddNodes(TreeNodeViewModel node)
		{
			TreeNode shown = Find(node);
			if (shown == null)
				return;
			tree.BeginUpdate();
			shown.Nodes.Clear();
			foreach (TreeNodeViewModel child in node.Nodes)
				shown.Nodes.Add(CreateNode(child));
			tree.EndUpdate();
			UpdateChecks();
		}

		/// <summary>
		/// A node checked or in between shows checked.
		/// </summary>
		internal void UpdateChecks()
		{
			foreach (TreeNode node in All(tree.Nodes).Where(n => n.Tag != null))
			{
				bool isChecked = ((TreeNodeViewModel)node.Tag).CheckState != CheckState.Unchecked;
				if (node.Checked != isChecked)
					node.Checked = isChecked;
			}
		}

		internal void Select(TreeNodeViewModel node)
		{
			TreeNode shown = Find(node);
			if (shown != null)
			{
				tree.SelectedNode = shown;
				shown.EnsureVisible();
			}
		}

		internal void Clear()
		{
			tree.Nodes.Clear();
		}

		private static TreeNode CreateNode(TreeNodeViewModel node)
		{
			TreeNode shown = new TreeNode(node.Text) { Tag = node, Checked = node.CheckState != CheckState.Unchecked };
			foreach (TreeNodeViewModel child in node.Nodes)
				shown.Nodes.Add(CreateNode(child));
			if (node.HasNodes && node.Nodes.Count == 0)
				shown.Nodes.Add(new TreeNode(DocumenterSR.Loading));
			return shown;
		}

		private TreeNode Find(TreeNodeViewModel node)
		{
			return All(tree.Nodes).FirstOrDefault(n => n.Tag == node);
		}

		private static IEnumerable<TreeNode> All(TreeNodeCollection nodes)
		{
			return nodes.Cast<TreeNode>().SelectMany(n => new[] { n }.Concat(All(n.Nodes)));
		}
	}
}
