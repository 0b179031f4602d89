// Stand-in for the shell framework's studio: the main window with menus, toolbar and a tabbed
// document area, module discovery, the shell's own commands (open, save, close, find, error list,
// connections, options, about, help), the splash and the default layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Studio
{
	public abstract class StudioShellBase : ShellBase, IDisposable
	{
		private readonly StudioInitParameters parameters;
		private readonly List<IModule> modules = new List<IModule>();
		private SytaTorShellOptionGroup options;
		private MainForm mainForm;
		private FindDialog findDialog;

		protected StudioShellBase(StudioInitParameters parameters)
			: base(parameters)
		{
			this.parameters = parameters;
			ServiceManager.Reset();
			ServiceManager.Documents.SettingsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), parameters.ConfigFolderName ?? "Studio");
		}

		/// <summary>
		/// The parameters of a studio of the product: its name, settings folder and defaults.
		/// </summary>
		public static StudioInitParameters CreateInitParameters(IProductInfo productInfo)
		{
			StudioInitParameters parameters = new StudioInitParameters();
			parameters.ProductInfo = productInfo;
			parameters.ApplicationName = productInfo.GetString(ProductInfoString.ProductName);
			parameters.ConfigFolderName = (productInfo as ProductInfoBase)?.ConfigFolderName ?? parameters.ApplicationName;
			parameters.IdeType = IdeType.SytaTorStudio;
			return parameters;
		}

		public Form MainForm
		{
			get { return mainForm; }
		}

		protected virtual SytaTorShellOptionGroup CreateShellOptionGroup()
		{
			return new SytaTorShellOptionGroup();
		}

		protected virtual string CompareCommandGroup
		{
			get { return null; }
		}

		public virtual bool IsX86
		{
			get { return IntPtr.Size == 4; }
		}

		protected bool IsRegisteredProduct(IProductInfo productInfo)
		{
			return LicenseChecker.IsRegistered(productInfo);
		}

		/// <summary>
		/// Opens the studio and returns when its main window closes.
		/// </summary>
		public override void Start()
		{
			// Mono's WinForms context posts to a control of the first thread that used it and keeps
			// the errors of what it runs for an EndInvoke no one calls: the shell posts to a control
			// of its own thread and reports those errors as the UI thread's.
			WindowsFormsSynchronizationContext.AutoInstall = false;
			Control marshal = new Control();
			marshal.CreateControl();
			SynchronizationContext.SetSynchronizationContext(new ShellSynchronizationContext(marshal));
			Application.EnableVisualStyles();
			SplashForm splash = SplashForm.Show(parameters);
			ServiceManager.AddService(typeof(IDataConnectionService).GUID, new DataConnectionService());
			options = CreateShellOptionGroup();
			FindModules();
			mainForm = new MainForm(this, parameters);
			ServiceManager.MainWindow = mainForm;
			ServiceManager.SyncInvoke = mainForm;
			ServiceManager.Windows = mainForm.Windows;
			SetupUI();
			mainForm.BuildBars();
			mainForm.Load += MainForm_Load;
			mainForm.Shown += (sender, e) => splash?.Close();
			mainForm.FormClosing += (sender, e) => OnBeforeIdeClosed();
			TrialChecks_B756C9E27B9A634C8983AED4ABE0C9BF.Check();
			Application.ThreadException += (sender, e) => ReportException(sender, e.Exception);
			Application.Run(mainForm);
		}

		/// <summary>
		/// An error no one caught on the UI thread is shown; work that was cancelled is none.
		/// </summary>
		private static void ReportException(object sender, Exception exception)
		{
			if (!(exception is OperationCanceledException))
				ServiceManager.HandleException(sender, exception);
		}

		private sealed class ShellSynchronizationContext : SynchronizationContext
		{
			private readonly Control control;

			public ShellSynchronizationContext(Control control)
			{
				this.control = control;
			}

			public override void Post(SendOrPostCallback d, object state)
			{
				control.BeginInvoke((Action)(() =>
				{
					try
					{
						d(state);
					}
					catch (Exception exc)
					{
						ReportException(this, exc);
					}
				}));
			}

			public override void Send(SendOrPostCallback d, object state)
			{
				control.Invoke(d, state);
			}

			public override SynchronizationContext CreateCopy()
			{
				return this;
			}
		}

		/// <summary>
		/// Runs the IoC registrations of the studio's assemblies, then creates and attaches their
		/// modules.
		/// </summary>
		private void FindModules()
		{
			Type[] types = GetProgramAssemblies().SelectMany(GetTypes).Where(t => t.IsClass && !t.IsAbstract).ToArray();
			foreach (Type type in types.Where(t => typeof(IIocModuleRegistration).IsAssignableFrom(t)))
				((IIocModuleRegistration)Activator.CreateInstance(type, true)).Register(ServiceManager.Container);
			foreach (Type type in types.Where(t => typeof(IModule).IsAssignableFrom(t)))
			{
				IModule module = (IModule)Activator.CreateInstance(type, true);
				modules.Add(module);
				module.Attach();
			}
		}

		/// <summary>
		/// The studio's own assembly and the assemblies beside it that it references (this one
		/// among them, for the product family's libraries it stands in for).
		/// </summary>
		private IEnumerable<Assembly> GetProgramAssemblies()
		{
			Assembly own = GetType().Assembly;
			string folder = Path.GetDirectoryName(own.Location);
			yield return own;
			foreach (AssemblyName name in own.GetReferencedAssemblies())
			{
				if (File.Exists(Path.Combine(folder, name.Name + ".dll")))
					yield return Assembly.Load(name);
			}
		}

		private static IEnumerable<Type> GetTypes(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException exc)
			{
				return exc.Types.Where(t => t != null);
			}
		}

		/// <summary>
		/// A tool window of the shell or of a module; null when nobody makes it.
		/// </summary>
		public virtual IToolWindowControl CreateToolWindowControl(Guid toolWindowID)
		{
			return modules.Select(m => m.CreateToolWindowControl(toolWindowID)).FirstOrDefault(c => c != null);
		}

		public virtual IOptionPage CreateOptionPage(string pageId)
		{
			switch (pageId)
			{
				case "EnvGeneral":
					return new GeneralOptionPage(options);
				case "EnvDocumentCategories":
					return new DocumentCategoriesOptionPage();
				default:
					return null;
			}
		}

		/// <summary>
		/// The shell's commands and bars, then the modules' commands.
		/// </summary>
		public override void SetupUI()
		{
			ICommandService commands = ServiceManager.Commands;
			ICommandBarService bars = ServiceManager.CommandBars;
			AddCommand("Open", "Standard", "&Open...", OpenFile);
			AddCommand("Save", "Standard", "&Save", SaveDocument, () => mainForm.Windows.ActiveDocument != null);
			AddCommand("Close", "Standard", "&Close", () => mainForm.Windows.CloseActive(), () => mainForm.Windows.ActiveDocument != null);
			AddCommand("Exit", "Standard", "E&xit", () => mainForm.Close());
			AddCommand("Find", "Edit", "&Find...", () => GetFindDialog().Open(mainForm));
			AddCommand("FindNext", "Edit", "Find &Next", () => GetFindDialog().FindNext());
			AddCommand("StartPage", "View", "&Start Page", () => mainForm.Windows.ShowToolWindow(ShellToolWindows.StartPage));
			AddCommand("ErrorList", "View", "&Error List", () => ServiceManager.ErrorList.Window.Activate());
			AddCommand("Connections", "Tools", "&Connections...", ShowConnections);
			AddCommand("Options", "Tools", "&Options...", ShowOptions);
			AddCommand("ShowContents", "Help", "&Contents", () => MiscUtils.OpenLinkNewWindow(ProductInfo, ProductInfo.GetString(ProductInfoString.Product_Documentation_Url), "help"));
			AddCommand("About", "Help", "&About", () => new AboutForm(ProductInfo).ShowDialog(mainForm));
			bars.AddBarControl(CommandBarControlType.Button, "Open", "Standard", "CRFileMenu", 100, null);
			bars.AddBarControl(CommandBarControlType.Button, "Save", "Standard", "CRFileMenu", 400, CommandBarItemFlags.BeginGroup);
			bars.AddBarControl(CommandBarControlType.Button, "Close", "Standard", "CRFileMenu", 500, null);
			bars.AddBarControl(CommandBarControlType.Button, "Exit", "Standard", "CRFileMenu", 900, CommandBarItemFlags.BeginGroup);
			bars.AddBarControl(CommandBarControlType.Button, "Find", "Edit", "CREditMenu", 100, null);
			bars.AddBarControl(CommandBarControlType.Button, "FindNext", "Edit", "CREditMenu", 200, null);
			bars.AddBarControl(CommandBarControlType.Button, "StartPage", "View", "CRViewMenu", 100, null);
			bars.AddBarControl(CommandBarControlType.Button, "ErrorList", "View", "CRViewMenu", 200, null);
			bars.AddBarControl(CommandBarControlType.Button, "Connections", "Tools", "CRToolsMenu", 100, null);
			ServiceManager.Shortcuts.Register(Keys.Control | Keys.F, "Find", "Edit");
			ServiceManager.Shortcuts.Register(Keys.F3, "FindNext", "Edit");
			bars.AddBarControl(CommandBarControlType.Button, "Options", "Tools", "CRToolsMenu", 900, null);
			bars.AddBarControl(CommandBarControlType.Button, "ShowContents", "Help", "CRHelpMenu", 100, null);
			bars.AddBarControl(CommandBarControlType.Button, "About", "Help", "CRHelpMenu", 900, CommandBarItemFlags.BeginGroup);
			bars.AddBarControl(CommandBarControlType.Button, "Open", "Standard", "ToolbarStandard", 100, null);
			bars.AddBarControl(CommandBarControlType.Button, "Save", "Standard", "ToolbarStandard", 200, null);
			foreach (IModule module in modules)
				module.SetupUI();
		}

		private void AddCommand(string name, string group, string text, Action action, Func<bool> enabled = null)
		{
			ServiceManager.Commands.AddCommand(name, group, null, text, text.Replace("&", string.Empty).TrimEnd('.'), 0);
			ServiceManager.Commands.RegisterHandlers(name, group,
				(ICommand command, ref CommandStatus status, object instance) =>
				{
					action();
					status = CommandStatus.Supported;
				},
				(ICommand command, ref CommandStatus status, object instance) =>
				{
					command.Enabled = enabled == null || enabled();
					status = CommandStatus.Supported;
				});
		}

		private const string DocumentFilter = "Documentation (*.ddoc)|*.ddoc|All files (*.*)|*.*";

		private void OpenFile()
		{
			using (OpenFileDialog dialog = new OpenFileDialog { Filter = DocumentFilter })
			{
				if (dialog.ShowDialog(mainForm) == DialogResult.OK)
					ServiceManager.UIShell.OpenEditor(dialog.FileName, null, Guid.Empty, null, null, null, true);
			}
		}

		/// <summary>
		/// A document never saved asks for its file first.
		/// </summary>
		private void SaveDocument()
		{
			IDocument document = mainForm.Windows.ActiveDocument;
			string fileName = document.Moniker;
			if (!Path.IsPathRooted(fileName))
			{
				using (SaveFileDialog dialog = new SaveFileDialog { FileName = fileName, DefaultExt = Path.GetExtension(fileName), Filter = DocumentFilter })
				{
					if (dialog.ShowDialog(mainForm) != DialogResult.OK)
						return;
					fileName = dialog.FileName;
				}
			}
			ServiceManager.Documents.SaveDocument(document, fileName);
			mainForm.Windows.UpdateCaption(document);
		}

		private FindDialog GetFindDialog()
		{
			if (findDialog == null || findDialog.IsDisposed)
				findDialog = new FindDialog();
			return findDialog;
		}

		private void ShowConnections()
		{
			using (ConnectionManagerForm form = new ConnectionManagerForm(ServiceManager.GetService<IDataConnectionService>()))
				form.ShowDialog(mainForm);
		}

		private void ShowOptions()
		{
			using (OptionsForm form = new OptionsForm(this))
				form.ShowDialog(mainForm);
		}

		/// <summary>
		/// Opens the tool windows of the default layout, then reopens the last document when the
		/// settings ask for it.
		/// </summary>
		protected virtual void MainForm_Load(object sender, EventArgs e)
		{
			foreach (Guid toolWindow in ReadLayout())
			{
				if (toolWindow != ShellToolWindows.StartPage || Equals(options["ShowStartPageOnStartup"], true))
					mainForm.Windows.ShowToolWindow(toolWindow);
			}
			if (Equals(options["ReopenLastDocumentOnStartup"], true))
			{
				try
				{
					LoadLastProject();
				}
				catch (Exception exc)
				{
					ServiceManager.HandleException(this, exc);
				}
			}
		}

		/// <summary>
		/// The tool windows the layout resource names, e.g. &lt;ToolWindow Name="StartPage" /&gt;.
		/// </summary>
		private IEnumerable<Guid> ReadLayout()
		{
			Assembly assembly = parameters.DefaultLayoutResourceAssembly;
			string resource = assembly?.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(parameters.DefaultLayoutResourceName ?? "\0"));
			if (resource == null)
				return new[] { ShellToolWindows.StartPage };
			XmlDocument layout = new XmlDocument();
			using (Stream stream = assembly.GetManifestResourceStream(resource))
				layout.Load(stream);
			return layout.SelectNodes("/Layout/ToolWindow").Cast<XmlElement>()
				.Select(e => ShellToolWindows.FromName(e.GetAttribute("Name"))).Where(g => g != Guid.Empty).ToArray();
		}

		protected virtual void LoadLastProject()
		{
		}

		protected virtual void OnBeforeIdeClosed()
		{
			foreach (IModule module in modules)
				module.Detach();
		}

		public void Dispose()
		{
			if (mainForm != null && !mainForm.IsDisposed)
				mainForm.Dispose();
			ServiceManager.MainWindow = null;
			ServiceManager.SyncInvoke = null;
		}
	}
}
