// Stand-ins for the shell framework's small helpers: system checks, resource images, links,
// path checks, skins, help keywords and visual styles.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.Shell.Common;

namespace Devart.Shell.Common.Utils
{
	public static class WinUtils
	{
		/// <summary>
		/// True when the screen runs at more than 96 dots per inch.
		/// </summary>
		public static bool SystemHasLargeFonts
		{
			get
			{
				using (Graphics graphics = Graphics.FromHwnd(IntPtr.Zero))
					return graphics.DpiX > 96;
			}
		}

		/// <summary>
		/// The floating-point unit needs no reset under this runtime.
		/// </summary>
		public static void FixFPU()
		{
		}
	}

	public static class FileUtils
	{
		/// <summary>
		/// True when path names a file or folder that could exist here: not empty, without
		/// characters the system refuses in paths or names, and resolvable to a full path.
		/// </summary>
		public static bool IsFileOrFolderPathValid(string path)
		{
			if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0
				|| Path.GetFileName(path).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
				return false;
			try
			{
				Path.GetFullPath(path);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}

	public static class MiscUtils
	{
		/// <summary>
		/// The image among the assembly's resources whose name ends with resourceName; null when
		/// there is none.
		/// </summary>
		public static Bitmap GetBitmap(Assembly assembly, string resourceName)
		{
			if (assembly == null)
				return null;
			string name = assembly.GetManifestResourceNames().FirstOrDefault(n => n.EndsWith(resourceName, StringComparison.OrdinalIgnoreCase));
			if (name == null)
				return null;
			using (Stream stream = assembly.GetManifestResourceStream(name))
				return new Bitmap(Image.FromStream(stream));
		}

		/// <summary>
		/// Opens the address in the system's browser; the command that does it is the setting
		/// DOCUMENTER_BROWSER, else xdg-open.
		/// </summary>
		public static void OpenLinkNewWindow(IProductInfo productInfo, string url, string source)
		{
			if (string.IsNullOrEmpty(url))
				return;
			string browser = Environment.GetEnvironmentVariable("DOCUMENTER_BROWSER");
			try
			{
				Process.Start(new ProcessStartInfo(string.IsNullOrEmpty(browser) ? "xdg-open" : browser, "\"" + url + "\"") { UseShellExecute = false });
			}
			catch (Exception exc)
			{
				ServiceManager.HandleException(null, new InvalidOperationException("The address " + url + " could not be opened: " + exc.Message, exc));
			}
		}
	}
}

namespace Devart.Shell.Common.Gui
{
	/// <summary>
	/// The studio's controls keep the system's look: there are no skins to find or register.
	/// </summary>
	public static class ShellUiSetup
	{
		public static void SetSkinsDirectory()
		{
		}

		public static void RegisterDataGuideSkin()
		{
		}
	}
}

namespace Devart.Shell.Common
{
	public static class CommonHelpKeywords
	{
		public const string HelpContents = "HelpContents";
	}
}

namespace Devart.Shell.Common
{
	public static class VisualStyleConstants
	{
		public static readonly Font FontUI = SystemFonts.MessageBoxFont;
	}

	public enum SkinColors
	{
		DocumentTextBack,
		ControlBack1,
		ControlBack3,
		ControlText1,
		DataSelectedBack
	}

	public interface IVisualStyleService
	{
		Color GetColor(SkinColors color);
	}
}

namespace Devart.Shell.Common.Drawing
{
	/// <summary>
	/// The one light style of the studio.
	/// </summary>
	public sealed class VisualStyleService : IVisualStyleService
	{
		public Color GetColor(SkinColors color)
		{
			switch (color)
			{
				case SkinColors.DocumentTextBack:
					return Color.White;
				case SkinColors.ControlBack1:
					return Color.FromArgb(245, 246, 247);
				case SkinColors.ControlBack3:
					return Color.FromArgb(204, 206, 219);
				case SkinColors.DataSelectedBack:
					return Color.FromArgb(201, 222, 245);
				default:
					return Color.FromArgb(30, 30, 30);
			}
		}
	}
}

namespace Devart.Shell.Resources
{
	/// <summary>
	/// The shell's images by id; the stand-in's images are blank.
	/// </summary>
	public sealed class ImageService
	{
		private readonly Dictionary<int, Image> images = new Dictionary<int, Image>();
		private readonly List<Tuple<int, int>> listed = new List<Tuple<int, int>>();

		/// <summary>
		/// The index in the shell's image list of the image, with an overlay image drawn on it
		/// (-1: none); an image not listed yet is added.
		/// </summary>
		public int GetImageIndex(int id, int overlay = -1)
		{
			Tuple<int, int> key = Tuple.Create(id, overlay);
			if (!listed.Contains(key))
				listed.Add(key);
			return listed.IndexOf(key);
		}

		public Image GetImage(int id)
		{
			Image image;
			if (!images.TryGetValue(id, out image))
				images[id] = image = new Bitmap(16, 16);
			return image;
		}
	}
}

namespace DevExpress.Skins
{
	/// <summary>
	/// Stand-in for the control library's skin registry, whose namespace the studio names; it
	/// holds no skins (see ShellUiSetup).
	/// </summary>
	public sealed class SkinManager
	{
	}
}
