/*
 * Declares a named value with a read-only inclusion flag.
 */
namespace Devart.SytaTor.Documenter
{
  public interface IIncludedValue
  {
    string Name { get; }

    bool Included { get; }
  }
}
