// Stand-in for the product family's IDE integration framework (Devart.SytaTor.Integration): the
// module an IDE loads, the shell it creates inside the IDE, and what the IDE hands them.
using System;
using System.Collections.Generic;
using System.Globalization;
using Devart.Shell;
using Devart.SytaTor.Integration.Interfaces;
using EnvDTE80;

namespace Devart.Shell
{
	/// <summary>
	/// Base of a shell, the studio's or one that runs inside another program; it is the shell
	/// ServiceManager names.
	/// </summary>
	public abstract class ShellBase : IShell
	{
		private readonly IShellInitParameters parameters;

		protected ShellBase(IShellInitParameters parameters)
		{
			this.parameters = parameters;
			ServiceManager.Shell = this;
		}

		public IProductInfo ProductInfo
		{
			get { return parameters.ProductInfo; }
		}

		public CultureInfo LocaleInfo
		{
			get { return CultureInfo.CurrentCulture; }
		}

		public IdeType IdeType
		{
			get { return parameters.IdeType; }
		}

		public abstract void Start();

		public abstract void SetupUI();
	}
}

namespace Devart.SytaTor.Integration.Interfaces
{
	/// <summary>
	/// The services the IDE hands an add-in (its automation object, its object explorer).
	/// </summary>
	public interface IIntegratedServiceProvider
	{
		T GetService<T>() where T : class;
	}
}

namespace Devart.SytaTor.Integration
{
	/// <summary>
	/// The IDE commands a module adds, by name.
	/// </summary>
	public class CommandMap : Dictionary<string, EventHandler>
	{
	}

	/// <summary>
	/// What an add-in is to the IDE: the IDE creates it and starts it with its services.
	/// </summary>
	public abstract class IntegrationModuleBase
	{
		public void Start(IIntegratedServiceProvider serviceProvider)
		{
			FillCommandMap(new CommandMap());
			CreateShell(serviceProvider).Start();
		}

		protected abstract ShellBase CreateShell(IIntegratedServiceProvider serviceProvider);

		protected abstract void FillCommandMap(CommandMap commandMap);
	}

	/// <summary>
	/// An add-in shell runs in Visual Studio; nothing here uses the IDE's automation object.
	/// </summary>
	public class AddInInitParameters : ShellInitParameters
	{
		public AddInInitParameters(IProductInfo productInfo, DTE2 dte)
		{
			ProductInfo = productInfo;
			IdeType = IdeType.Visual_Studio;
		}
	}

	/// <summary>
	/// Base of the shell an add-in runs in the IDE: it reaches the IDE's object explorer through
	/// the services the IDE handed over.
	/// </summary>
	public abstract class AddInShellBase : ShellBase
	{
		protected readonly IIntegratedServiceProvider serviceProvider;

		protected AddInShellBase(AddInInitParameters initParams, IIntegratedServiceProvider serviceProvider)
			: base(initParams)
		{
			this.serviceProvider = serviceProvider;
		}

		/// <summary>
		/// The shell's settings file; the shells here keep no settings of their own.
		/// </summary>
		protected abstract string RootConfigurationFile { get; }

		/// <summary>
		/// Whether the shell adds navigation to the IDE's editors; the shells here add none.
		/// </summary>
		protected abstract bool NeedNavigation { get; }

		/// <summary>
		/// The add-in's items on the context menu of the IDE's object explorer.
		/// </summary>
		protected IObjectExplorerMenuHandler GetExplorerMenuHandler()
		{
			return new ObjectExplorerMenuHandler(GetExplorerHelper());
		}

		protected IObjectExplorer GetExplorerHelper()
		{
			return serviceProvider.GetService<IObjectExplorer>();
		}
	}
}
