// Stand-in for the licence service. There is no licence key here and the stand-in makes none:
// every check is refused.
using System;
using System.Reflection;

namespace Devart.Shell
{
	public static class LicenseChecker
	{
		/// <summary>
		/// Refuses: says so on the error output and returns false.
		/// </summary>
		public static bool CheckLicense(Assembly assembly, IProductInfo productInfo)
		{
			Console.Error.WriteLine("{0}: no licence key was found; the program does not start.", productInfo.GetString(ProductInfoString.ProductName));
			return false;
		}

		public static bool IsRegistered(IProductInfo productInfo)
		{
			return false;
		}
	}
}
