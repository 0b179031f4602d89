using Devart.SytaTor.Documenter;

namespace DocumenterResources
{
  /// <summary>
  /// Resolves the relative page path of a model and the paths of script, style, image and link
  /// resources.
  /// </summary>
  internal interface ResourceLocator
  {
    string GetModelRefPath(IDocModel model);
    string BuildResourcePath(ResourceType resourceType, string refString);
  }  
} 
