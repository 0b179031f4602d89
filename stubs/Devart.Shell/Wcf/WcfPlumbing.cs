// Stand-in for the product family's WCF plumbing: the studio's service host and the base of the
// services it hosts. Mono has no named pipes, so a net.pipe address the code names is served
// over net.tcp on this machine, at the port the setting DOCUMENTER_SERVICE_PORT gives.
using System;
using System.Data;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace Devart.SytaTor.Wcf
{
	internal static class WcfAddress
	{
		private const int DefaultPort = 18765;

		/// <summary>
		/// net.pipe://localhost/Name becomes net.tcp://localhost:port/Name.
		/// </summary>
		public static Uri Translate(string url)
		{
			Uri uri = new Uri(url);
			if (uri.Scheme != "net.pipe")
				return uri;
			int port;
			if (!int.TryParse(Environment.GetEnvironmentVariable("DOCUMENTER_SERVICE_PORT"), out port))
				port = DefaultPort;
			return new Uri("net.tcp://localhost:" + port + uri.AbsolutePath);
		}

		/// <summary>
		/// net.tcp without security. Mono's net.tcp always adds transaction flow, whose channels
		/// leave a completed TransactionScope on the thread that opens them, so it is left out.
		/// </summary>
		public static Binding CreateBinding()
		{
			BindingElementCollection elements = new NetTcpBinding(SecurityMode.None).CreateBindingElements();
			elements.Remove(elements.Find<TransactionFlowBindingElement>());
			return new CustomBinding(elements);
		}
	}

	/// <summary>
	/// Hosts a service type with an endpoint for each service contract it implements.
	/// </summary>
	public class WcfServiceHost
	{
		private readonly Type serviceType;
		private readonly Uri address;
		private ServiceHost host;

		public WcfServiceHost(Type serviceType, string url)
		{
			this.serviceType = serviceType;
			address = WcfAddress.Translate(url);
		}

		public void Start()
		{
			host = new ServiceHost(serviceType);
			foreach (Type contract in serviceType.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)))
				host.AddServiceEndpoint(contract, WcfAddress.CreateBinding(), address);
			host.Open();
		}

		public void Stop()
		{
			if (host == null)
				return;
			try
			{
				host.Close();
			}
			catch (CommunicationException)
			{
				host.Abort();
			}
			host = null;
		}
	}

	/// <summary>
	/// Base of the services the studio offers other programs; a provider names its ids and how
	/// its command parameters are made.
	/// </summary>
	public abstract class SytaTorWcfService
	{
		protected abstract Guid DebuggerId { get; }
		protected abstract Guid ProviderId { get; }
		protected abstract Guid EditorFactoryId { get; }

		protected abstract IDataParameter CreateCommandParameter(string name, int type, ParameterDirection dir, object val);

		protected virtual int GetParameterType(IDbDataParameter parameter)
		{
			return (int)parameter.DbType;
		}

		protected abstract void Compile(IDbObject dbObject, bool debug);
	}
}

namespace Devart.SytaTor.Wcf.Exceptions
{
	/// <summary>
	/// The studio did not answer at the service's address.
	/// </summary>
	public class ServerNotAvailableException : Exception
	{
		public ServerNotAvailableException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
