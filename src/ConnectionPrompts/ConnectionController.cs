/*
 * Prompts for new data connections through a shared service and checks a connection's server
 * version against a minimum.
 */
using System.Runtime.CompilerServices;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.Shell;

namespace ConnectionPrompts
{
    internal class ConnectionController : IConnectionController
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IDataConnection NewConnection()
        {
            // The service is fetched on every call, not cached.
            return ServiceManager.GetService<IDataConnectionService>().PromptAndAddConnection(Constants.SqlProviderId, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsSupported(IDataConnection connection)
        {
            // Inclusive: a version exactly equal to the threshold is supported.
            return connection.ConnectionSupport.ServerInformation.ServerVersionNumber >= 9000000;
        }
    }
}
