/*
 * Wraps a COM-activated service. The constructor resolves a class from its CLSID, creates an
 * instance, and keeps it both as a raw object for release and, cast to ISytaTorService, for
 * GetService callers. Dispose, or the finalizer when Dispose was never called, releases the COM
 * reference and clears the raw field.
 */
using System;
using System.Runtime.InteropServices;
using Devart.SytaTor.Wcf;

namespace SytaTorWcf
{
    internal class WcfServiceClient : IDisposable
    {
        object serviceInstance = null;

        public WcfServiceClient(Guid serviceId)
        {
            Type serviceType = Type.GetTypeFromCLSID(serviceId, true);
            if (serviceType == null)
                throw new InvalidComObjectException("sytaTor WCF service is not registered.");

            serviceInstance = Activator.CreateInstance(serviceType);
            // The instance must implement ISytaTorService, otherwise the cast throws
            // InvalidCastException.
            SetService((ISytaTorService)serviceInstance);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        void Dispose(bool disposing)
        {
            // Only an explicit Dispose suppresses finalization; the finalizer path passes false.
            if (disposing)
                GC.SuppressFinalize(this);
            // Release happens only for a live COM object. Nulling the field makes any later
            // Dispose or finalizer call do nothing.
            if (serviceInstance != null && Marshal.IsComObject(serviceInstance))
            {
                Marshal.ReleaseComObject(serviceInstance);
                serviceInstance = null;
            }
        }

        ~WcfServiceClient()
        {
            Dispose(false);
        }

        ISytaTorService service;

        /// <summary>
        /// Returns the instance cast during construction. Disposal leaves this field untouched.
        /// </summary>
        public ISytaTorService GetService()
        {
            return service;
        }

        private void SetService(ISytaTorService sytaTorService)
        {
            service = sytaTorService;
        }
    }
}
