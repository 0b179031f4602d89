/*
 * Registers ProductInfo2 as the IProductInfo singleton through the builder's RegisterSingletone
 * call.
 */
using Devart.Shell;
using ProductConfig;

namespace Devart.SytaTor.Studio
{
    internal class IocModuleRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
        {
            builder.RegisterSingletone<ProductInfo2, IProductInfo>();
		}
	}	
}
