// Stand-in for the embedded browser (Devart.Cef): the page's load event and the named events the
// page's script raises. No script engine runs here, so scripts sent to the page do nothing.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Devart.Cef
{
	public class LoadEndEventArgs : EventArgs
	{
	}

	/// <summary>
	/// A named event raised by the page's script, with its parameters.
	/// </summary>
	public class HandlerEventArgs : EventArgs
	{
		public HandlerEventArgs(string name, string[] parameters)
		{
			Name = name;
			Parameters = parameters;
		}

		public string Name { get; private set; }
		public string[] Parameters { get; private set; }
	}

	public class WebBrowser : Control
	{
		private readonly Dictionary<string, EventHandler<HandlerEventArgs>> handlers = new Dictionary<string, EventHandler<HandlerEventArgs>>();

		public event EventHandler<LoadEndEventArgs> LoadEnd;

		public void AddEventHandler(string name, EventHandler<HandlerEventArgs> handler)
		{
			EventHandler<HandlerEventArgs> existing;
			handlers.TryGetValue(name, out existing);
			handlers[name] = existing + handler;
		}

		public void ClearEvents()
		{
			handlers.Clear();
		}

		public void ExecuteJavaScript(string script)
		{
		}
	}
}
