// Stand-in for the shell framework's service locator (Devart.Shell.ServiceManager): the static
// entry to the shell's services, which StudioShellBase fills when the studio starts.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Devart.Shell.Resources;

namespace Devart.Shell
{
	/// <summary>
	/// What the running shell tells about itself.
	/// </summary>
	public interface IShell
	{
		IProductInfo ProductInfo { get; }
		CultureInfo LocaleInfo { get; }
		IdeType IdeType { get; }
	}

	/// <summary>
	/// The shell's services, reachable from anywhere in the program.
	/// </summary>
	public static class ServiceManager
	{
		private static readonly Dictionary<Guid, object> services = new Dictionary<Guid, object>();
		private static readonly Dictionary<Guid, IIocContainer> containers = new Dictionary<Guid, IIocContainer>();

		public static Dictionary<string, object> Globals { get; } = new Dictionary<string, object>();
		public static IShell Shell { get; internal set; }
		public static ISynchronizeInvoke SyncInvoke { get; internal set; }
		public static Form MainWindow { get; internal set; }
		public static IIocContainer Container { get; internal set; } = new IocContainer();
		public static EventAggregator Events { get; } = new EventAggregator();
		public static ICommandService Commands { get; internal set; } = new CommandService();
		public static ICommandBarService CommandBars { get; internal set; } = new CommandBarService();
		public static DocumentService Documents { get; internal set; } = new DocumentService();
		public static IUIShell UIShell { get { return Documents; } }
		public static ImageService Images { get; } = new ImageService();
		public static Studio.WindowService Windows { get; internal set; }
		public static MessageService Messages { get; } = new MessageService();
		public static ErrorListService ErrorList { get; private set; } = new ErrorListService();
		public static ShortcutService Shortcuts { get; private set; } = new ShortcutService();

		/// <summary>
		/// Raised when a service is added, with the service's id and the service.
		/// </summary>
		public static event Action<Guid, object> ServiceCreated;

		public static void AddService(Guid serviceId, object service)
		{
			services[serviceId] = service;
			ServiceCreated?.Invoke(serviceId, service);
		}

		public static T TryGetService<T>() where T : class
		{
			object service;
			services.TryGetValue(typeof(T).GUID, out service);
			return service as T;
		}

		/// <summary>
		/// Throws when the service has not been added.
		/// </summary>
		public static T GetService<T>() where T : class
		{
			T service = TryGetService<T>();
			if (service == null)
				throw new InvalidOperationException("The service " + typeof(T).Name + " is not available.");
			return service;
		}

		/// <summary>
		/// The container of a provider: a child of the shell's container, made on first use.
		/// </summary>
		public static IIocContainer GetContainer(Guid providerId)
		{
			IIocContainer container;
			if (!containers.TryGetValue(providerId, out container))
			{
				container = Container.CreateChild();
				containers[providerId] = container;
			}
			return container;
		}

		/// <summary>
		/// The provider whose container it is; Guid.Empty for the shell's own.
		/// </summary>
		public static Guid GetContainerId(IIocContainer container)
		{
			return containers.Where(c => c.Value == container).Select(c => c.Key).FirstOrDefault();
		}

		/// <summary>
		/// Reports an error nobody else handled (the UI thread's among them): in a message box when
		/// the shell runs, else on the error output.
		/// </summary>
		public static void HandleException(object sender, Exception exc)
		{
			Console.Error.WriteLine(exc);
			if (MainWindow != null && !MainWindow.IsDisposed)
				Messages.ShowCustomMessage(MainWindow, exc.Message, Messages.DefaultCaption, new[] { "OK" }, 0, 0, MessageBoxIcon.Error);
		}

		internal static void Reset()
		{
			services.Clear();
			containers.Clear();
			Globals.Clear();
			Container = new IocContainer();
			Commands = new CommandService();
			CommandBars = new CommandBarService();
			Documents = new DocumentService();
			ErrorList = new ErrorListService();
			Shortcuts = new ShortcutService();
			Events.Clear();
		}
	}
}
