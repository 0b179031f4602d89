/*
 * Carries shell startup settings: caller-set product, naming, registry and IDE values, plus
 * feature and UI settings objects that the constructor creates.
 */
using Microsoft.Win32;

namespace Devart.Shell 
{
	public class ShellInitParameters : IShellInitParameters
	{
		public ShellInitParameters()
		{
			Features = new ShellFeatures();
			UI = new ShellUISettings();
		}

		public IProductInfo ProductInfo { get; set; }

		public string ApplicationName { get; set; }

		public string ConfigFolderName { get; set; }

		public string RegistryRoot { get; set; }

		public IdeType IdeType { get; set; }

		#region IShellInitParameters Members

		/// <summary>
		/// Private setters mean these objects cannot be replaced from outside, so callers adjust
		/// the instances they are given.
		/// </summary>
		public IShellFeatures Features { get; private set; }
		public virtual IShellUISettings UI { get; private set; }

		#endregion
	}
}
