// Stand-in for the shell framework's main window: menus and the standard toolbar built from the
// command bars, the tabbed area that holds tool windows and documents, the error list under it,
// and the commands' shortcut keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell.Studio
{
	internal sealed class MainForm : Form
	{
		private static readonly KeyValuePair<string, string>[] Menus =
		{
			new KeyValuePair<string, string>("CRFileMenu", "&File"),
			new KeyValuePair<string, string>("CREditMenu", "&Edit"),
			new KeyValuePair<string, string>("CRViewMenu", "&View"),
			new KeyValuePair<string, string>("CRDatabaseMenu", "&Database"),
			new KeyValuePair<string, string>("CRToolsMenu", "&Tools"),
			new KeyValuePair<string, string>("CRHelpMenu", "&Help")
		};

		private readonly MenuStrip menu = new MenuStrip { Name = "menu" };
		private readonly ToolStrip toolbar = new ToolStrip { Name = "ToolbarStandard" };

		public MainForm(StudioShellBase shell, StudioInitParameters parameters)
		{
			Text = parameters.MainFormCaption ?? shell.ProductInfo.GetString(ProductInfoString.ProductName);
			Icon = shell.ProductInfo.Icon;
			Size = new Size(1200, 800);
			StartPosition = FormStartPosition.CenterScreen;
			TabControl tabs = new TabControl { Name = "documents", Dock = DockStyle.Fill };
			Windows = new WindowService(shell, tabs);
			ErrorListWindow errorList = new ErrorListWindow { Name = "errorList", Dock = DockStyle.Bottom, Height = 160, Visible = false };
			Splitter splitter = new Splitter { Dock = DockStyle.Bottom, Visible = false };
			errorList.VisibleChanged += (sender, e) => splitter.Visible = errorList.Visible;
			ServiceManager.ErrorList.Window = errorList;
			Controls.Add(tabs);
			Controls.Add(splitter);
			Controls.Add(errorList);
			Controls.Add(toolbar);
			Controls.Add(menu);
			MainMenuStrip = menu;
			Application.Idle += UpdateToolbar;
		}

		public WindowService Windows { get; private set; }

		/// <summary>
		/// One menu a bar; a menu whose bar shows no command is left out.
		/// </summary>
		public void BuildBars()
		{
			foreach (var bar in Menus)
			{
				ToolStripMenuItem top = new ToolStripMenuItem(bar.Value) { Name = bar.Key };
				Fill(top.DropDownItems, bar.Key);
				top.DropDownOpening += (sender, e) => Fill(top.DropDownItems, bar.Key);
				if (top.DropDownItems.Count > 0)
					menu.Items.Add(top);
			}
			Fill(toolbar.Items, toolbar.Name);
		}

		private void Fill(ToolStripItemCollection items, string bar)
		{
			items.Clear();
			foreach (CommandBarControl control in ServiceManager.CommandBars.GetBarControls(bar))
			{
				ICommand[] commands = ServiceManager.CommandBars.GetCommands(control).ToArray();
				if (commands.Length == 0)
					continue;
				if ((control.Flags & CommandBarItemFlags.BeginGroup) != 0 && items.Count > 0)
					items.Add(new ToolStripSeparator());
				foreach (ICommand command in commands)
				{
					ServiceManager.Commands.UpdateCommand(command);
					ToolStripItem item = items == toolbar.Items
						? (ToolStripItem)new ToolStripButton(command.Text.Replace("&", string.Empty)) { DisplayStyle = ToolStripItemDisplayStyle.Text }
						: new ToolStripMenuItem(command.Text);
					item.Name = command.Group + "." + command.Name;
					if (item is ToolStripMenuItem)
						((ToolStripMenuItem)item).ShortcutKeyDisplayString = ServiceManager.Shortcuts.GetText(command);
					item.ToolTipText = command.ToolTip;
					item.Tag = command;
					item.Visible = command.Visible;
					item.Enabled = command.Enabled;
					item.Click += (sender, e) => Run(command);
					items.Add(item);
				}
			}
		}

		private void Run(ICommand command)
		{
			try
			{
				ServiceManager.Commands.InvokeCommand(command.Name, command.Group, null);
			}
			catch (Exception exc)
			{
				ServiceManager.HandleException(this, exc);
			}
		}

		private void UpdateToolbar(object sender, EventArgs e)
		{
			foreach (ToolStripItem item in toolbar.Items)
			{
				ICommand command = item.Tag as ICommand;
				if (command == null)
					continue;
				ServiceManager.Commands.UpdateCommand(command);
				item.Enabled = command.Enabled;
			}
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			return ServiceManager.Shortcuts.Process(keyData) || base.ProcessCmdKey(ref msg, keyData);
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			Application.Idle -= UpdateToolbar;
			base.OnFormClosed(e);
		}
	}

	/// <summary>
	/// The windows of the main form's tabbed area: tool windows and documents.
	/// </summary>
	public sealed class WindowService : IEnumerable
	{
		private readonly StudioShellBase shell;
		private readonly TabControl tabs;

		internal WindowService(StudioShellBase shell, TabControl tabs)
		{
			this.shell = shell;
			this.tabs = tabs;
		}

		public IDocument ActiveDocument
		{
			get { return tabs.SelectedTab?.Tag as IDocument; }
		}

		/// <summary>
		/// The control of the selected tool window or document.
		/// </summary>
		public Control ActiveWindow
		{
			get { return tabs.SelectedTab != null && tabs.SelectedTab.Controls.Count > 0 ? tabs.SelectedTab.Controls[0] : null; }
		}

		public void ShowToolWindow(Guid id)
		{
			TabPage page = tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => Equals(p.Tag, id));
			if (page == null)
			{
				Control control = shell.CreateToolWindowControl(id) as Control;
				if (control == null)
					return;
				page = new TabPage(ShellToolWindows.GetCaption(id)) { Tag = id };
				control.Dock = DockStyle.Fill;
				page.Controls.Add(control);
				tabs.TabPages.Add(page);
			}
			tabs.SelectedTab = page;
		}

		public void CreateDocumentWindow(IDocument document)
		{
			TabPage page = new TabPage(Path.GetFileName(document.Moniker)) { Tag = document };
			Control control = document.Control;
			control.Dock = DockStyle.Fill;
			page.Controls.Add(control);
			tabs.TabPages.Add(page);
			tabs.SelectedTab = page;
		}

		public void Activate(IDocument document)
		{
			tabs.SelectedTab = FindPage(document);
		}

		public void UpdateCaption(IDocument document)
		{
			TabPage page = FindPage(document);
			if (page != null)
				page.Text = Path.GetFileName(document.Moniker);
		}

		/// <summary>
		/// The tab before (or else after) a removed selected tab is selected first: Mono's tab
		/// control keeps the removed tab's index selected.
		/// </summary>
		internal void Remove(IDocument document)
		{
			TabPage page = FindPage(document);
			if (page != null)
			{
				int index = tabs.TabPages.IndexOf(page);
				if (tabs.SelectedTab == page && tabs.TabPages.Count > 1)
					tabs.SelectedIndex = index > 0 ? index - 1 : 1;
				tabs.TabPages.Remove(page);
				page.Dispose();
			}
		}

		public void CloseActive()
		{
			IDocument document = ActiveDocument;
			if (document != null)
				ServiceManager.Documents.CloseDocument(document);
		}

		private TabPage FindPage(IDocument document)
		{
			return tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == document);
		}

		/// <summary>
		/// The control of each window.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return tabs.TabPages.Cast<TabPage>().Where(p => p.Controls.Count > 0).Select(p => p.Controls[0]).ToList().GetEnumerator();
		}
	}

	/// <summary>
	/// The splash image with the version and edition drawn where the parameters say.
	/// </summary>
	internal sealed class SplashForm : Form
	{
		public static SplashForm Show(StudioInitParameters parameters)
		{
			SplashSettings settings = parameters.SplashSettings;
			Image image = Common.Utils.MiscUtils.GetBitmap(settings.ImageResourceAssembly, settings.ImageResourceName ?? "\0");
			if (image == null)
				return null;
			IProductInfo product = parameters.ProductInfo;
			using (Graphics graphics = Graphics.FromImage(image))
			using (Font font = new Font(FontFamily.GenericSansSerif, 9))
			{
				graphics.DrawString(product.GetString(ProductInfoString.ProductName), font, Brushes.Black, settings.LocalizationTextPosition);
				graphics.DrawString("Version " + product.Version, font, Brushes.Black, settings.VersionTextPosition);
				graphics.DrawString(product.GetString(ProductInfoString.Edition), font, Brushes.Black, settings.MiscTextPosition);
				graphics.DrawString(product.BuildType == BuildType.Release ? string.Empty : product.BuildType.ToString(), font, Brushes.Black, settings.BuildTypeTextPosition);
			}
			SplashForm splash = new SplashForm
			{
				FormBorderStyle = FormBorderStyle.None,
				StartPosition = FormStartPosition.CenterScreen,
				ClientSize = image.Size,
				BackgroundImage = image,
				ShowInTaskbar = false
			};
			splash.Show();
			splash.Refresh();
			return splash;
		}
	}

	/// <summary>
	/// The product's name, version, edition and copyright.
	/// </summary>
	internal sealed class AboutForm : Form
	{
		public AboutForm(IProductInfo product)
		{
			Text = "About " + product.GetString(ProductInfoString.ProductName);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = MaximizeBox = false;
			ClientSize = new Size(420, 180);
			Label text = new Label
			{
				Name = "text",
				Dock = DockStyle.Fill,
				Padding = new Padding(16),
				Text = string.Join(Environment.NewLine, product.GetString(ProductInfoString.ProductName),
					"Version " + product.Version, product.GetString(ProductInfoString.Edition) + " Edition", string.Empty,
					product.GetString(ProductInfoString.CopyrightFormat))
			};
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
			Controls.Add(text);
			Controls.Add(ok);
			AcceptButton = ok;
		}
	}
}
