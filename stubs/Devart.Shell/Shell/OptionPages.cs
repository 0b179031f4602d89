// Stand-in for the shell framework's own option pages and the Options dialog that lists them.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell.Studio
{
	/// <summary>
	/// The shell's settings as check boxes.
	/// </summary>
	internal sealed class GeneralOptionPage : IOptionPage
	{
		private readonly SytaTorShellOptionGroup group;
		private readonly FlowLayoutPanel panel = new FlowLayoutPanel { FlowDirection = FlowDirection.TopDown, Dock = DockStyle.Fill };

		public GeneralOptionPage(SytaTorShellOptionGroup group)
		{
			this.group = group;
			foreach (string name in group.Names)
				panel.Controls.Add(new CheckBox { Name = name, Text = name, Checked = Equals(group[name], true), AutoSize = true });
		}

		public Control Control
		{
			get { return panel; }
		}

		public void Apply()
		{
			foreach (CheckBox box in panel.Controls.OfType<CheckBox>())
				group[box.Name] = box.Checked;
		}
	}

	/// <summary>
	/// The kinds of documents the studio opens, with the editor of each.
	/// </summary>
	internal sealed class DocumentCategoriesOptionPage : IOptionPage
	{
		private readonly ListView list = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };

		public DocumentCategoriesOptionPage()
		{
			list.Columns.Add("Editor", 240);
			list.Columns.Add("Views", 120);
			foreach (IDocumentFactory factory in ServiceManager.Documents.Factories)
				list.Items.Add(new ListViewItem(new[] { factory.GetType().Name, "Design" }));
		}

		public Control Control
		{
			get { return list; }
		}

		public void Apply()
		{
		}
	}

	/// <summary>
	/// The pages the shell knows, by id and caption; the shell makes each page.
	/// </summary>
	internal sealed class OptionsForm : Form
	{
		internal static readonly KeyValuePair<string, string>[] Pages =
		{
			new KeyValuePair<string, string>("EnvGeneral", "Environment: General"),
			new KeyValuePair<string, string>("EnvDocumentCategoriesSql", "Environment: Document Categories")
		};

		public OptionsForm(StudioShellBase shell)
		{
			Text = "Options";
			Size = new Size(640, 420);
			StartPosition = FormStartPosition.CenterParent;
			ListBox pageList = new ListBox { Name = "pages", Dock = DockStyle.Left, Width = 220 };
			Panel host = new Panel { Dock = DockStyle.Fill, Padding = new Padding(8) };
			FlowLayoutPanel buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			buttons.Controls.Add(cancel);
			buttons.Controls.Add(ok);
			AcceptButton = ok;
			CancelButton = cancel;
			Controls.Add(host);
			Controls.Add(pageList);
			Controls.Add(buttons);
			IOptionPage[] pages = new IOptionPage[Pages.Length];
			foreach (var page in Pages)
				pageList.Items.Add(page.Value);
			pageList.SelectedIndexChanged += (sender, e) =>
			{
				int index = pageList.SelectedIndex;
				if (pages[index] == null)
					pages[index] = shell.CreateOptionPage(Pages[index].Key);
				host.Controls.Clear();
				if (pages[index] != null)
					host.Controls.Add(pages[index].Control);
			};
			pageList.SelectedIndex = 0;
			ok.Click += (sender, e) =>
			{
				foreach (IOptionPage p in pages)
					p?.Apply();
			};
		}
	}
}
