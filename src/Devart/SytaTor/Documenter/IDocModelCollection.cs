using System.Collections.Generic;

namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// This is the basic object for object-collection type. It provides the basic morphology properties used by the model.
  /// Each DocModel child has an array of Objects that describes the construction of the object.
  /// </summary>
  public interface IDocModelCollection : IDocModel
  {
    /// <summary>
    /// Gets the objects count.
    /// </summary>
    int ObjectsCount { get; }
    /// <summary>
    /// Gets the objects.
    /// </summary>
    IEnumerable<IDocModel> Objects { get; }
  }
}
