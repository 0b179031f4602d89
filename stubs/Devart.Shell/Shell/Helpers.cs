// Stand-ins for small parts of the shell framework and the product family's base libraries:
// argument checks, event arguments with a value, the view-model base, adding to binding lists,
// the explorer service's contract, wizard pages, the folder dialog and features' default folders.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace Devart
{
	public static class Guard
	{
		public static void ArgumentNotNull(object value, string name)
		{
			if (value == null)
				throw new ArgumentNullException(name);
		}
	}

	public class EventArgs<T> : EventArgs
	{
		public EventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }
	}
}

namespace Devart.Shell
{
	/// <summary>
	/// Base of the view models that controls bind to.
	/// </summary>
	public abstract class ViewModelBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}

	public static class BindingListExtensions
	{
		/// <summary>
		/// Adds the items with one reset notification at the end.
		/// </summary>
		public static void AddRange<T>(this BindingList<T> list, IEnumerable<T> items)
		{
			bool raise = list.RaiseListChangedEvents;
			list.RaiseListChangedEvents = false;
			try
			{
				foreach (T item in items)
					list.Add(item);
			}
			finally
			{
				list.RaiseListChangedEvents = raise;
			}
			if (raise)
				list.ResetBindings();
		}
	}

	/// <summary>
	/// The database explorer of a shell that has one; the studio has none, so nothing registers it.
	/// </summary>
	public interface IExplorerService
	{
	}
}

namespace Devart.Shell.Wizards
{
	/// <summary>
	/// A page of a wizard.
	/// </summary>
	public class WizardPage : UserControl
	{
	}

	/// <summary>
	/// What a wizard is told about one of its pages.
	/// </summary>
	public class WizardPageInfo
	{
	}
}

namespace Devart.Shell.Controls
{
	/// <summary>
	/// Asks for a folder, starting at DirectoryPath.
	/// </summary>
	public class FolderBrowserDialogExtended : Component
	{
		public string DirectoryPath { get; set; }

		public DialogResult ShowDialog(IWin32Window owner)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog { SelectedPath = DirectoryPath, ShowNewFolderButton = true })
			{
				DialogResult result = dialog.ShowDialog(owner);
				if (result == DialogResult.OK)
					DirectoryPath = dialog.SelectedPath;
				return result;
			}
		}
	}
}

namespace Devart.SytaTor
{
	public static class SytaTorUtils
	{
		/// <summary>
		/// The folder where a feature puts what it makes: the product's folder under the user's
		/// documents, e.g. ~/Documenter for SQL Server/Documenter.
		/// </summary>
		public static string GetFeatureDefaultPath(string feature)
		{
			string product = Devart.Shell.ServiceManager.Shell?.ProductInfo?.GetString(Devart.Shell.ProductInfoString.ProductName) ?? "Studio";
			return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), product, feature);
		}

		/// <summary>
		/// The name of a kind of object for people, e.g. "Tables" for "Table" in plural.
		/// </summary>
		public static string GetStringResourceByType(string typeName, bool plural)
		{
			return DbObjectType.Words(typeName, plural);
		}
	}
}
