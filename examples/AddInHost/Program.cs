using System;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Windows.Forms;
using Devart.SytaTor.Documenter.Integration;
using Devart.SytaTor.Integration.Interfaces;
using Devart.SytaTor.Wcf.Documenter.SqlServer;
using Devart.SytaTor.Wcf.Exceptions;
using EnvDTE80;

namespace AddInHost
{
	/// <summary>
	/// A node of the IDE's object explorer, with the connection string the IDE keeps for it.
	/// </summary>
	public sealed class ExplorerNode : IDbExplorerNode, IDbExplorerNodeConnectionProperties
	{
		public NodeType NodeType { get; set; }
		public string Server { get; set; }
		public string DatabaseName { get; set; }
		public string ConnectionString { get; set; }
	}

	/// <summary>
	/// The IDE: its object explorer with a selected node, and the services it hands add-ins.
	/// </summary>
	public sealed class Ide : IObjectExplorer, IIntegratedServiceProvider
	{
		private readonly DTE2 dte = (DTE2)new Automation().GetTransparentProxy();

		public IDbExplorerNode SelectedNode { get; set; }

		public event EventHandler<ObjectExplorerMenuEventArgs> MenuOpening;

		public IDbExplorerNode GetSelectedNode()
		{
			return SelectedNode;
		}

		public T GetService<T>() where T : class
		{
			return typeof(T) == typeof(DTE2) ? (T)dte : this as T;
		}

		/// <summary>
		/// The context menu a right click opens on the selected node.
		/// </summary>
		public ContextMenuStrip OpenMenu()
		{
			ContextMenuStrip menu = new ContextMenuStrip();
			MenuOpening?.Invoke(this, new ObjectExplorerMenuEventArgs(SelectedNode, menu.Items));
			return menu;
		}

		/// <summary>
		/// The IDE's automation object; no IDE runs here, so every call on it fails.
		/// </summary>
		private sealed class Automation : RealProxy
		{
			public Automation() : base(typeof(DTE2))
			{
			}

			public override IMessage Invoke(IMessage msg)
			{
				return new ReturnMessage(new NotSupportedException("No IDE runs here."), (IMethodCallMessage)msg);
			}
		}
	}

	internal static class Program
	{
		[STAThread]
		private static int Main()
		{
			ExplorerNode node = new ExplorerNode
			{
				NodeType = NodeType.Database,
				Server = "SAMPLE",
				DatabaseName = "Shop",
				ConnectionString = "Data Source=SAMPLE;Initial Catalog=Shop;User ID=sa;Password=Sample.2012"
			};
			Ide ide = new Ide { SelectedNode = node };
			new DocumenterIntegrationModule().Start(ide);

			ToolStripMenuItem documenter = ide.OpenMenu().Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Documenter");
			Console.WriteLine("{0}.{1}: Documenter > New Documenter...", node.Server, node.DatabaseName);
			documenter.DropDownItems[0].PerformClick();

			if (Type.GetType("Mono.Runtime") == null)
				return 0;
			// Mono has no COM, so the click could not create the service client by its CLSID (the
			// error shown). Go on as COM would: create the class registered under it and call it.
			Console.WriteLine("Mono has no COM; calling DocumenterService as COM would.");
			try
			{
				new DocumenterService().GenerateDocumentation(node.ConnectionString, node.DatabaseName);
			}
			catch (ServerNotAvailableException exc)
			{
				Console.Error.WriteLine(exc.Message);
				return 1;
			}
			return 0;
		}
	}
}
