using System.Drawing;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.Documenter.Integration.Resources
{
    /// <summary>
    /// The add-in's images, from the assembly's resources.
    /// </summary>
    internal static class Resource
    {
        internal static Bitmap AddInApp
        {
            get { return MiscUtils.GetBitmap(typeof(Resource).Assembly, "Resource.AddInApp"); }
        }
    }
}
