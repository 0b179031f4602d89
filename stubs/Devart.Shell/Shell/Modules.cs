// Stand-in for the shell framework's module contracts: modules that the shell finds in the
// program's assemblies and attaches, tool windows and option pages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Devart.Shell
{
	/// <summary>
	/// A part of the program that the shell attaches when it starts.
	/// </summary>
	public interface IModule
	{
		void Attach();
		void Detach();
		void SetupUI();
		IToolWindowControl CreateToolWindowControl(Guid windowId);
	}

	public interface ICommandLineProvider
	{
	}

	public interface ICommandLineSupport
	{
		ICommandLineProvider GetCommandLineProvider(string argument);
	}

	/// <summary>
	/// A control the shell shows as a tool window.
	/// </summary>
	public interface IToolWindowControl
	{
	}

	public static class ShellToolWindows
	{
		public static readonly Guid StartPage = new Guid("5C3E1A4B-6F0D-4E2B-9A61-3B7C2D8E9F10");

		/// <summary>
		/// The tool window's id by its name in the layout, e.g. "StartPage".
		/// </summary>
		internal static Guid FromName(string name)
		{
			return name == nameof(StartPage) ? StartPage : Guid.Empty;
		}

		internal static string GetCaption(Guid id)
		{
			return id == StartPage ? "Start Page" : "Tool Window";
		}
	}

	/// <summary>
	/// A page of the Options dialog.
	/// </summary>
	public interface IOptionPage
	{
		Control Control { get; }
		void Apply();
	}

	/// <summary>
	/// The shell's settings with their defaults; a product changes the defaults it wants.
	/// </summary>
	public class SytaTorShellOptionGroup
	{
		private readonly Dictionary<string, object> defaults = new Dictionary<string, object>
		{
			{ "CheckUpdatesOnStartup", false },
			{ "ShowStartPageOnStartup", true },
			{ "ReopenLastDocumentOnStartup", true }
		};
		private readonly Dictionary<string, object> values = new Dictionary<string, object>();

		protected void ChangeDefaultValue(string name, object value)
		{
			defaults[name] = value;
		}

		public IEnumerable<string> Names
		{
			get { return defaults.Keys.ToArray(); }
		}

		public object this[string name]
		{
			get
			{
				object value;
				return values.TryGetValue(name, out value) ? value : defaults[name];
			}
			set { values[name] = value; }
		}
	}
}
