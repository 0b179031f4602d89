// Stand-in for the integration framework's object explorer parts (Devart.SytaTor.Integration):
// the IDE's explorer nodes as an add-in sees them, and the add-in's items on their context menu.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.Integration.Interfaces;

namespace Devart.SytaTor.Integration.Interfaces
{
	public enum NodeType
	{
		Database,
		Table
	}

	/// <summary>
	/// A node of the IDE's object explorer.
	/// </summary>
	public interface IDbExplorerNode
	{
		NodeType NodeType { get; }
		string DatabaseName { get; }
	}

	public interface IDbExplorerNodeConnectionProperties
	{
		string ConnectionString { get; }
	}

	/// <summary>
	/// The IDE's object explorer: its selected node, and the context menu it opens on a node,
	/// which add-ins fill.
	/// </summary>
	public interface IObjectExplorer
	{
		IDbExplorerNode GetSelectedNode();
		event EventHandler<ObjectExplorerMenuEventArgs> MenuOpening;
	}

	public class ObjectExplorerMenuEventArgs : EventArgs
	{
		public ObjectExplorerMenuEventArgs(IDbExplorerNode node, ToolStripItemCollection items)
		{
			Node = node;
			Items = items;
		}

		public IDbExplorerNode Node { get; private set; }
		public ToolStripItemCollection Items { get; private set; }
	}

	public interface IDbExplorerMenuItem
	{
	}

	public interface IObjectExplorerMenuHandler
	{
		/// <summary>
		/// An item on the menu of the nodes of one type.
		/// </summary>
		IDbExplorerMenuItem AddMenuItem(string text, Image image, NodeType nodeType, EventHandler click);
		IDbExplorerMenuItem AddSubMenuItem(IDbExplorerMenuItem parent, string text, Image image, EventHandler click);

		/// <summary>
		/// Puts the items added so far on the explorer's menu.
		/// </summary>
		void Start();
	}
}

namespace Devart.SytaTor.Integration
{
	internal sealed class ObjectExplorerMenuHandler : IObjectExplorerMenuHandler
	{
		private readonly IObjectExplorer explorer;
		private readonly List<MenuItem> items = new List<MenuItem>();

		public ObjectExplorerMenuHandler(IObjectExplorer explorer)
		{
			this.explorer = explorer;
		}

		public IDbExplorerMenuItem AddMenuItem(string text, Image image, NodeType nodeType, EventHandler click)
		{
			MenuItem item = new MenuItem { Text = text, Image = image, NodeType = nodeType, Click = click };
			items.Add(item);
			return item;
		}

		public IDbExplorerMenuItem AddSubMenuItem(IDbExplorerMenuItem parent, string text, Image image, EventHandler click)
		{
			MenuItem item = new MenuItem { Text = text, Image = image, Click = click };
			((MenuItem)parent).Items.Add(item);
			return item;
		}

		public void Start()
		{
			MenuItem[] added = items.ToArray();
			explorer.MenuOpening += (sender, e) =>
			{
				foreach (MenuItem item in added)
					if (item.NodeType == e.Node.NodeType)
						e.Items.Add(CreateMenuItem(item));
			};
		}

		/// <summary>
		/// What a click throws goes to the error report service, when the add-in added one.
		/// </summary>
		private static ToolStripMenuItem CreateMenuItem(MenuItem item)
		{
			ToolStripMenuItem menuItem = new ToolStripMenuItem(item.Text, item.Image);
			if (item.Click != null)
				menuItem.Click += (sender, e) =>
				{
					try
					{
						item.Click(sender, e);
					}
					catch (Exception exc) when (ServiceManager.TryGetService<IErrorReportService>() != null)
					{
						ServiceManager.GetService<IErrorReportService>().ReportError(exc);
					}
				};
			foreach (MenuItem child in item.Items)
				menuItem.DropDownItems.Add(CreateMenuItem(child));
			return menuItem;
		}

		private sealed class MenuItem : IDbExplorerMenuItem
		{
			public string Text { get; set; }
			public Image Image { get; set; }
			public NodeType NodeType { get; set; }
			public EventHandler Click { get; set; }
			public List<MenuItem> Items { get; } = new List<MenuItem>();
		}
	}
}
