/*
 * Shell option group that differs from its base only by defaulting the startup update check to on.
 */
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common.Gui;
using ShellHost;

namespace Devart.SytaTor.Studio
{
	internal sealed class DataGenratorShellOptionGroup : SytaTorShellOptionGroup
	{
		
		public DataGenratorShellOptionGroup ()

		{
			base.ChangeDefaultValue("CheckUpdatesOnStartup", true);
		}

	}
}
