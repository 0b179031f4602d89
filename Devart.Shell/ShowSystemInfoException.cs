/*
 * An exception whose only added data is a Version, set once in the constructor; its message stays
 * the base default.
 */
using System;

namespace Devart.Shell
{
    public class ShowSystemInfoException : Exception
    {
        public Version ProviderVersion { get; private set; }

        public ShowSystemInfoException(Version providerVersion)
        {
            ProviderVersion = providerVersion;
        }
    }
}
