// Stand-in for the product family's COM-visible service client: it finds the studio at the
// service address, starts the studio's program when nobody answers, and hands out the proxy.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.ServiceModel;
using System.Threading;
using Devart.SytaTor.Wcf.Exceptions;

namespace Devart.SytaTor.Wcf
{
	/// <summary>
	/// What a client of the studio's services is, to the programs that create it.
	/// </summary>
	public interface ISytaTorService
	{
	}

	public abstract class SytaTorService : ISytaTorService
	{
		private const int StartTimeoutSeconds = 60;

		protected abstract string ServiceUrl { get; }

		/// <summary>
		/// The studio's program, relative to the folder of the client's assembly.
		/// </summary>
		protected abstract string ApplicationExeName { get; }

		/// <summary>
		/// The proxy of the service contract declared beside the client; null until LoadServer.
		/// </summary>
		protected object Service { get; private set; }

		/// <summary>
		/// Connects to the studio; when nobody answers and startApplication is set, starts the
		/// program and, when waitForStart is set, waits until it answers.
		/// </summary>
		protected void LoadServer(bool startApplication, bool waitForStart)
		{
			if (Service != null && ((ICommunicationObject)Service).State == CommunicationState.Opened)
				return;
			Exception failure;
			if (TryConnect(out failure))
				return;
			if (!startApplication)
				throw new ServerNotAvailableException("Nobody answers at " + ServiceUrl + ".", failure);
			StartApplication();
			if (!waitForStart)
				return;
			for (int waited = 0; waited < StartTimeoutSeconds; waited++)
			{
				Thread.Sleep(1000);
				if (TryConnect(out failure))
					return;
			}
			throw new ServerNotAvailableException("The program was started but does not answer at " + ServiceUrl + ".", failure);
		}

		private bool TryConnect(out Exception failure)
		{
			failure = null;
			Type contract = GetType().Assembly.GetTypes().First(t => t.IsInterface && t.IsDefined(typeof(ServiceContractAttribute), false));
			Type factoryType = typeof(ChannelFactory<>).MakeGenericType(contract);
			var factory = (ChannelFactory)Activator.CreateInstance(factoryType, WcfAddress.CreateBinding(), new EndpointAddress(WcfAddress.Translate(ServiceUrl)));
			object proxy = null;
			try
			{
				proxy = factoryType.GetMethod("CreateChannel", Type.EmptyTypes).Invoke(factory, null);
				((ICommunicationObject)proxy).Open();
				Service = proxy;
				return true;
			}
			catch (Exception exc) when (exc is CommunicationException || exc is TimeoutException || exc.InnerException is SocketException)
			{
				// Mono's channel connects when it is made: a refused connection comes as the
				// SocketException inside the TargetInvocationException of that call.
				(proxy as ICommunicationObject)?.Abort();
				factory.Abort();
				failure = exc;
				return false;
			}
		}

		private void StartApplication()
		{
			string folder = Path.GetDirectoryName(GetType().Assembly.Location);
			string exe = Path.GetFullPath(Path.Combine(folder, ApplicationExeName.Replace('\\', Path.DirectorySeparatorChar)));
			if (!File.Exists(exe))
				throw new ServerNotAvailableException("The program " + exe + " was not found.", null);
			bool mono = Type.GetType("Mono.Runtime") != null;
			Process.Start(new ProcessStartInfo(mono ? "mono" : exe, mono ? "\"" + exe + "\"" : string.Empty)
			{
				UseShellExecute = false,
				WorkingDirectory = Path.GetDirectoryName(exe)
			});
		}
	}
}
