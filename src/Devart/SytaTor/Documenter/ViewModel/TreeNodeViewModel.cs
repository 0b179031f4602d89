using System.Collections.ObjectModel;
using System.Windows.Forms;

namespace Devart.SytaTor.Documenter.ViewModel
{
	/// <summary>
	/// A node of the documentation tree: its text, image, check state and model; a node added to
	/// another's Nodes takes that node as its Parent.
	/// </summary>
	public class TreeNodeViewModel
	{
		public TreeNodeViewModel(string text, bool hasNodes)
		{
			Text = text;
			HasNodes = hasNodes;
			AllowFilter = true;
			Nodes = new NodeCollection(this);
		}

		public string Text { get; set; }

		/// <summary>
		/// Whether the node has, or will get, child nodes.
		/// </summary>
		public bool HasNodes { get; set; }

		public DocModel DocModel { get; set; }

		public bool AllowFilter { get; set; }

		public int ImageIndex { get; set; }

		public bool Checked { get; set; }

		/// <summary>
		/// The state the tree shows; Checked follows it once the presenter has taken the change.
		/// </summary>
		public CheckState CheckState { get; set; }

		public TreeNodeViewModel Parent { get; private set; }

		public Collection<TreeNodeViewModel> Nodes { get; private set; }

		/// <summary>
		/// The model's uid, the key of its included flag.
		/// </summary>
		public string Uid
		{
			get { return UidHelper.CreateUid(DocModel); }
		}

		private sealed class NodeCollection : Collection<TreeNodeViewModel>
		{
			private readonly TreeNodeViewModel owner;

			public NodeCollection(TreeNodeViewModel owner)
			{
				this.owner = owner;
			}

			protected override void InsertItem(int index, TreeNodeViewModel item)
			{
				item.Parent = owner;
				base.InsertItem(index, item);
			}
		}
	}
}
