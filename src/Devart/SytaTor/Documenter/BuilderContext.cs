/*
 * Holds an IoC container and data connection support as one value; both are set only by the
 * constructor and are read-only afterwards.
 */
using Devart.Shell;

namespace Devart.SytaTor.Documenter
{
	public class BuilderContext
	{
		public IIocContainer Container { get; private set; }

		public IDataConnectionSupport ConnectionSupport { get; private set; }

		public BuilderContext(IIocContainer container, IDataConnectionSupport connectionSupport)
		{
			Container = container;
		    ConnectionSupport = connectionSupport;
		}
	}
}
