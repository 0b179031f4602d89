/*
 * Specializes the base studio shell for this product: it hides navigation bar options, supplies
 * its own option group and start page view, maps one option page id to another, and adds
 * Documenter and ExecuteScript command bar groups after the base UI is set up. On startup it
 * reopens the first recent .ddoc file that still exists. Main form loading calls the trial check,
 * then the base load, then starts a WCF host on a local named pipe once; closing the IDE stops
 * that host.
 */
using System;
using System.IO;
using DevExpress.Skins;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Drawing;
using Devart.Shell.Common.Utils;
using Devart.Shell.Common.Gui;
using Devart.Shell.Studio;
using Devart.SytaTor.Wcf;
using Devart.SytaTor.Studio;
using Devart.SytaTor.Wcf.Documenter.SqlServer;
using StartPage;

namespace ShellHost
{
    internal sealed class StudioShell : StudioShellBase
	{
		/// <summary>
		/// Null until the first main form load; stopped again before the IDE closes.
		/// </summary>
		private Devart.SytaTor.Wcf.WcfServiceHost serviceHost;

		public StudioShell(StudioInitParameters runtimeParams)
			: base(runtimeParams)
		{
			// Set in the constructor, right after the base constructor runs.
			ServiceManager.Globals["HideNavigationBarOptions"] = true;
		}

		protected override SytaTorShellOptionGroup CreateShellOptionGroup()
		{
			// This option group defaults the startup update check to on.
			return new DataGenratorShellOptionGroup();
		}

		protected override string CompareCommandGroup
		{
			get
			{
				return "SqlDatabaseCompare";
			}
		}

		public override bool IsX86
		{
			get
			{
				return false;
			}
		}

		public override IToolWindowControl CreateToolWindowControl(Guid toolWindowID)
		{
			// Only the start page tool window is replaced; all other ids fall through to the base.
			if (toolWindowID == ShellToolWindows.StartPage)
			{
				return new StartPageView();
			}
			return base.CreateToolWindowControl(toolWindowID);
		}

		internal bool IsProductRegistered()
		{
			return base.IsRegisteredProduct(base.ProductInfo);
		}

		public override IOptionPage CreateOptionPage(string pageId)
		{
			// Requests for "EnvDocumentCategoriesSql" are served by the base
			// "EnvDocumentCategories" page.
			if (pageId == "EnvDocumentCategoriesSql")
			{
				return base.CreateOptionPage("EnvDocumentCategories");
			}
			return base.CreateOptionPage(pageId);
		}

		public override void SetupUI()
		{
			// Base UI and skins are set up first, then the extra command bar groups are added to
			// the existing menus and toolbar.
			base.SetupUI();
            ShellUiSetup.SetSkinsDirectory();
            ShellUiSetup.RegisterDataGuideSkin();

            ICommandBarService cbs = ServiceManager.CommandBars;
			cbs.AddBarControl(CommandBarControlType.MenuGroup, "Documenter", "Documenter", "CRFileMenu", 310, null);
			// The standard toolbar entry starts a new group, unlike the file menu entry above.
			cbs.AddBarControl (CommandBarControlType.MenuGroup, "Documenter", "Documenter", "ToolbarStandard", 505, CommandBarItemFlags.BeginGroup);
            cbs.AddBarControl (CommandBarControlType.MenuGroup, "ExecuteScript", "Database", "CRDatabaseMenu", 3020, null);
		}

		internal static bool IsDdocFile(string fileName)
		{
			// Case-insensitive, so "Report.DDOC" matches; a name without an extension yields an
			// empty extension and false.
			return Path.GetExtension(fileName).Equals(".ddoc", StringComparison.OrdinalIgnoreCase);
		}

		protected override void LoadLastProject()
		{
			IRecentFileProvider recentFileProvider = ServiceManager.Documents as IRecentFileProvider;
			if (recentFileProvider.RecentFiles != null)
			{
				// Only the first entry that exists on disk and ends in .ddoc is opened; e.g. for
				// "a.sql", a missing "b.ddoc", "c.ddoc", only c.ddoc opens.
				for (int i = 0; i < recentFileProvider.RecentFiles.Length; i++)
				{
					string text = recentFileProvider.RecentFiles[i];
					if (File.Exists(text) && StudioShell.IsDdocFile(text))
					{
						ServiceManager.UIShell.OpenEditor(text, null, Guid.Empty, null, null, null, true);
						break;
					}
				}
			}
		}

        protected override void MainForm_Load(object sender, EventArgs e)
        {
            // The trial check runs before the base load.
            TrialChecks_DF1DD2B106791A4C8C800EDB758FA271.Check();
            base.MainForm_Load(sender, e);           

            // The null check means the host is created and started once, even if the load handler
            // runs again.
            if (serviceHost == null)
            {
                serviceHost = new WcfServiceHost(typeof(WcfService), "net.pipe://localhost/SytaTorDocumenterService");
                serviceHost.Start();
            }
        }

        protected override void OnBeforeIdeClosed()
        {
            base.OnBeforeIdeClosed();
            // Skips stopping when the form never loaded and no host was created.
            if (serviceHost != null)
            {
                serviceHost.Stop();
            }
        }
    }
}
