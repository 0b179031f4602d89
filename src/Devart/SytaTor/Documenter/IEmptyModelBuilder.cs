/*
 * Declares a builder that produces a documentation model under an owner.
 */
namespace Devart.SytaTor.Documenter
{
  public interface IEmptyModelBuilder
  {
    IDocModel Build(IDocModel owner);
  }
}
