/*
 * Builds the studio's startup parameters from a new ProductInfo2 and runs the shell only if the
 * license check passes for them. The shell is created, started and disposed inside one using
 * block. A cancellation exception ends the program silently, and any other exception goes to
 * ServiceManager.HandleException. CreateStudioParameters sets the caption, the splash image and
 * its text positions, the default layout resource, and the features and menu items that are turned
 * off.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using Devart.Shell;
using Devart.Shell.Studio;
using Devart.Shell.Common.Utils;
using Devart.Shell.Common.Gui;
using ShellHost;
using ProductConfig;

namespace Devart.SytaTor.Studio
{
	public class Startup
	{
		/// <summary>
		/// Windows Forms needs the main thread in a single-threaded apartment for its controls and
		/// dialogs.
		/// </summary>
		[STAThread]
		static void Main(string[] args)
		{
            try
            {
                StudioInitParameters studioParams = CreateStudioParameters();
				// When the license check returns false, Main returns without starting the shell or
				// reporting anything.
				if (LicenseChecker.CheckLicense (Assembly.GetCallingAssembly (), studioParams.ProductInfo))
					{
						// The using block disposes the shell once Start returns or throws.
						using (StudioShell studioShell = new StudioShell (studioParams))
							{
								studioShell.Start ();
							}
					}
			}
			catch (OperationCanceledException)
			{
			}
			catch (System.Exception exc)
			{
				ServiceManager.HandleException (null, exc);
			}
		}

		/// <summary>
		/// The studio's parameters: caption, splash, layout and the features it leaves out.
		/// </summary>
		internal static StudioInitParameters CreateStudioParameters()
		{
                // Caption is set from the application name the base factory derived from
                // ProductInfo2.
                StudioInitParameters studioParams = StudioShellBase.CreateInitParameters(new ProductInfo2());
				studioParams.MainFormCaption = studioParams.ApplicationName;
				studioParams.SplashSettings.ImageResourceAssembly = typeof (Startup).Assembly;
				studioParams.SplashSettings.ImageResourceName = "Images.Splash.jpg";
				// Large system fonts move the splash text left while keeping its rows, e.g. the
				// version text sits at (260, 157) instead of (286, 157).
				if (WinUtils.SystemHasLargeFonts)
					{
						studioParams.SplashSettings.LocalizationTextPosition = new System.Drawing.PointF (260, 138);
						studioParams.SplashSettings.VersionTextPosition = new System.Drawing.PointF (260, 157);
						studioParams.SplashSettings.MiscTextPosition = new System.Drawing.PointF (267, 198);
						studioParams.SplashSettings.BuildTypeTextPosition = new System.Drawing.PointF (387, 128);
					}
				else
					{
						studioParams.SplashSettings.LocalizationTextPosition = new System.Drawing.PointF (286, 138);
						studioParams.SplashSettings.VersionTextPosition = new System.Drawing.PointF (286, 157);
						studioParams.SplashSettings.MiscTextPosition = new System.Drawing.PointF (293, 198);
						studioParams.SplashSettings.BuildTypeTextPosition = new System.Drawing.PointF (407, 128);
					}
				// Both the splash image and the default layout are read as resources embedded in
				// this assembly.
				studioParams.DefaultLayoutResourceAssembly = typeof(Startup).Assembly;
				studioParams.DefaultLayoutResourceName  = "DefaultLayout.xml";
				// These flags switch off shell features and the File > New menu item for this
				// product.
				studioParams.Features.DocumentOutline = false;
				studioParams.Features.ProjectSupport = false;
				studioParams.Features.PropertyBrowser = false;
				studioParams.Features.SettingsManagment = false;
				studioParams.UI.MenuFileNew = false;
				return studioParams;
		}
	}
}
