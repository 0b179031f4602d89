/*
 * Holds a progress position together with its minimum and maximum bounds.
 */
namespace Devart.SytaTor.Documenter.Presenter
{
  public struct ProgressValue
  {
    public int Position;
    public int Max;
    public int Min;
  }
}
