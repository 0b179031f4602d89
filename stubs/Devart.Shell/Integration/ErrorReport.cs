// Stand-in for the integration framework's error reporting (Devart.Shell error report service,
// Devart.SytaTor.Integration helpers): errors of an add-in's commands are shown to the user
// instead of reaching the IDE.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Devart.Shell;

namespace Devart.Shell
{
	public interface IErrorReportService
	{
		void ReportError(Exception exc);
	}
}

namespace Devart.SytaTor.Integration
{
	/// <summary>
	/// Hands the errors reported to it to the error handlers added.
	/// </summary>
	public class UnhandledExceptionAddInHelper : IErrorReportService
	{
		private readonly List<AddInErrorHandler> handlers = new List<AddInErrorHandler>();

		public void AddErrorHandler(AddInErrorHandler handler)
		{
			handlers.Add(handler);
		}

		public void ReportError(Exception exc)
		{
			foreach (AddInErrorHandler handler in handlers)
				handler.HandleError(exc);
		}
	}

	/// <summary>
	/// Shows an add-in shell's error, under the shell's product name, and writes it to the error
	/// output.
	/// </summary>
	public class AddInErrorHandler
	{
		private readonly ShellBase shell;

		public AddInErrorHandler(ShellBase shell)
		{
			this.shell = shell;
		}

		public void HandleError(Exception exc)
		{
			Console.Error.WriteLine(exc);
			Exception cause = exc.GetBaseException();
			MessageBox.Show(cause.GetType().Name + ": " + cause.Message, shell.ProductInfo.GetString(ProductInfoString.ProductShortName), MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
