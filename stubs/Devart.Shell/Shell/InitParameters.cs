// Stand-in for the shell framework's start parameters (the project's ShellInitParameters is their
// base): features and UI switches, splash and layout resources.
using System;
using System.Drawing;
using System.Reflection;

namespace Devart.Shell
{
	/// <summary>
	/// The host the shell runs in. The four spellings name the same IDE, as the callers use them.
	/// </summary>
	public enum IdeType
	{
		SytaTorStudio,
		Visual_Studio,
		VisualStudio = Visual_Studio,
		VS = Visual_Studio
	}

	public interface IShellFeatures
	{
		bool DocumentOutline { get; set; }
		bool ProjectSupport { get; set; }
		bool PropertyBrowser { get; set; }
		bool SettingsManagment { get; set; }
	}

	public class ShellFeatures : IShellFeatures
	{
		public bool DocumentOutline { get; set; } = true;
		public bool ProjectSupport { get; set; } = true;
		public bool PropertyBrowser { get; set; } = true;
		public bool SettingsManagment { get; set; } = true;
	}

	public interface IShellUISettings
	{
		bool MenuFileNew { get; set; }
	}

	public class ShellUISettings : IShellUISettings
	{
		public bool MenuFileNew { get; set; } = true;
	}

	public interface IShellInitParameters
	{
		IProductInfo ProductInfo { get; set; }
		IdeType IdeType { get; set; }
		IShellFeatures Features { get; }
		IShellUISettings UI { get; }
	}
}

namespace Devart.Shell.Studio
{
	/// <summary>
	/// The splash image, from an assembly's resources, and where its texts are drawn.
	/// </summary>
	public class SplashSettings
	{
		public Assembly ImageResourceAssembly { get; set; }
		public string ImageResourceName { get; set; }
		public PointF LocalizationTextPosition { get; set; }
		public PointF VersionTextPosition { get; set; }
		public PointF MiscTextPosition { get; set; }
		public PointF BuildTypeTextPosition { get; set; }
	}

	public class StudioInitParameters : ShellInitParameters
	{
		public string MainFormCaption { get; set; }
		public SplashSettings SplashSettings { get; } = new SplashSettings();
		public Assembly DefaultLayoutResourceAssembly { get; set; }
		public string DefaultLayoutResourceName { get; set; }
	}
}
