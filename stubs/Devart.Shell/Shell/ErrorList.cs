// Stand-in for the shell framework's error list: the errors the program's parts report, shown
// in a panel under the main window's documents.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Devart.SytaTor.Repository;

namespace Devart.Shell
{
	/// <summary>
	/// An entry of the error list: Moniker names the document it belongs to, ErrorProvider what
	/// reported it.
	/// </summary>
	public class ErrorItem
	{
		public ErrorItem(ErrorCategory category, string description)
		{
			Category = category;
			Description = description;
		}

		public ErrorCategory Category { get; private set; }
		public string Description { get; private set; }
		public string Moniker { get; set; }
		public object ErrorProvider { get; set; }
	}

	/// <summary>
	/// The errors, from any thread; the window shows them on the main window's thread.
	/// </summary>
	public sealed class ErrorListService
	{
		private readonly List<ErrorItem> errors = new List<ErrorItem>();

		/// <summary>
		/// The error list's window; null until the main window has made it.
		/// </summary>
		public ErrorListWindow Window { get; internal set; }

		public void Add(ErrorItem error)
		{
			lock (errors)
				errors.Add(error);
			Show();
		}

		/// <summary>
		/// Removes the errors of the document named moniker.
		/// </summary>
		public void RemoveErrors(string moniker)
		{
			RemoveErrors(error => error.Moniker == moniker);
		}

		public void RemoveErrors(Predicate<ErrorItem> match)
		{
			lock (errors)
				errors.RemoveAll(match);
			Show();
		}

		private void Show()
		{
			ErrorListWindow window = Window;
			if (window == null)
				return;
			ErrorItem[] current;
			lock (errors)
				current = errors.ToArray();
			var sync = ServiceManager.SyncInvoke;
			if (sync != null && sync.InvokeRequired)
				sync.BeginInvoke((Action)(() => window.Fill(current)), null);
			else
				window.Fill(current);
		}
	}

	/// <summary>
	/// The errors' category, description and document; hidden until activated.
	/// </summary>
	public sealed class ErrorListWindow : UserControl
	{
		private readonly ListView list = new ListView { Name = "errors", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };

		public ErrorListWindow()
		{
			list.Columns.Add("Category", 80);
			list.Columns.Add("Description", 700);
			list.Columns.Add("Document", 200);
			ToolStrip header = new ToolStrip { GripStyle = ToolStripGripStyle.Hidden, Dock = DockStyle.Top };
			header.Items.Add(new ToolStripLabel("Error List") { Font = new Font(Font, FontStyle.Bold) });
			header.Items.Add(new ToolStripButton("×", null, (sender, e) => Visible = false) { Alignment = ToolStripItemAlignment.Right, ToolTipText = "Close" });
			Controls.Add(list);
			Controls.Add(header);
		}

		public void Activate()
		{
			Visible = true;
			list.Focus();
		}

		internal void Fill(ErrorItem[] errors)
		{
			list.BeginUpdate();
			list.Items.Clear();
			foreach (ErrorItem error in errors)
				list.Items.Add(new ListViewItem(new[] { error.Category.ToString(), error.Description, error.Moniker }));
			list.EndUpdate();
		}
	}
}
