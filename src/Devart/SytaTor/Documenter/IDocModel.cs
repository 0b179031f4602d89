using System.Collections.Generic;

namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// This is the basic object for any documentation object. 
  /// It provides the basic contract of properties used by the model.
  /// </summary>
  public interface IDocModel
  {
    /// <summary>
    /// Gets the name.
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Gets the type of the object.
    /// </summary>
    string ObjectType { get; }

    /// <summary>
    /// Gets the owner.
    /// </summary>
    IDocModel Owner { get; }
    /// <summary>
    /// Gets the display name.
    /// </summary>
    string DisplayName { get; }
    /// <summary>
    /// Gets the identifier of image.
    /// </summary>
    int ImageId { get; }

    /// <summary>
    /// Gets the properties.
    /// </summary>
    IEnumerable<IProperty> Properties { get; }
    /// <summary>
    /// Gets the members.
    /// </summary>
    IEnumerable<IProperty> Members { get; }

    /// <summary>
    /// Adds the property.
    /// </summary>
    /// <param name="property">The property.</param>
    void AddProperty(IProperty property);
    /// <summary>
    /// Adds the member.
    /// </summary>
    /// <param name="property">The property.</param>
    void AddMember(IProperty property);
    /// <summary>
    /// Gets the property.
    /// </summary>
    /// <param name="name">The name.</param>
    IProperty GetProperty(string name);
    /// <summary>
    /// Gets the member.
    /// </summary>
    /// <param name="name">The name.</param>
    IProperty GetMember(string name);
  }
}
