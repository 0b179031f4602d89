/*
 * Abstract base that maps documentation models to reference paths and resolves resource paths by
 * type.
 */
using Devart.SytaTor.Documenter;

namespace DocumenterResources
{
  internal abstract class ResourceLocator
  {
    public abstract string GetModelRefPath(IDocModel model);
    public abstract string BuildResourcePath(ResourceType resourceType, string refString);
  }  
} 
