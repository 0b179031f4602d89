/*
 * Declares a model-binding contract and the kinds of page resources.
 */
namespace Devart.SytaTor.Documenter
{
  public interface IBindable
  {
    void BindModel(Devart.SytaTor.Documenter.DataBinding binding);
  }

  public enum ResourceType
  {
    Script,
    Style,
    Image,
    Ref,
  }
}
