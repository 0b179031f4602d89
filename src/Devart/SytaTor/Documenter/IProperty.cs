namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// Representation of database object properties names.
  /// </summary>
  public interface IProperty
  {
    /// <summary>
    /// Gets a value indicating whether this instance is visible.
    /// </summary>
    bool Visible { get; }

    /// <summary>
    /// Gets the name.
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    object Value { get; set; }
    /// <summary>
    /// Gets the type of the presentation.
    /// </summary>
    /// <value>The type of the presentation.</value>
    PresentationType PresentationType { get; }
    /// <summary>
    /// Gets the display label.
    /// </summary>
    string DisplayName { get; }
  }
}
