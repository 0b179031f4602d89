using System;

namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// Find name image by object type in images provaider
  /// </summary>
  public interface IHtmlImageProvider
  {
    /// <summary>
    /// Searchs image by object type in ImagesProvider
    /// </summary>
    /// <param name="objectType">Type of the object.</param>
    /// <returns>Name image</returns>
    string GetImage(string objectType);
  }
}
