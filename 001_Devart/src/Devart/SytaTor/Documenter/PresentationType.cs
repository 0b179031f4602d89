namespace Devart.SytaTor.Documenter
{
  /// <summary> 
  /// Represents a typical presentation of a modelled object.
  /// </summary>
  public enum PresentationType
  {
    /// <summary>
    /// Text
    /// </summary>
    Text = 0,
    /// <summary>
    /// Property
    /// </summary>
    Property = 1,
    /// <summary>
    /// PropertyTable
    /// </summary>
    PropertyTable = 2,
    /// <summary>
    /// Table
    /// </summary>
    Table = 3,
    /// <summary>
    /// TableNameDescription
    /// </summary>
    TableNameDescription = 4,
    /// <summary>
    /// SectionsToInclude
    /// </summary>
    SectionsToInclude = 5,
    /// <summary>
    /// ListOfIncluded
    /// </summary>
    ListOfIncluded = 6,
    /// <summary>
    /// List
    /// </summary>
    List = 7,
    /// <summary>
    /// Script
    /// </summary>
    Script = 8,
    /// <summary>
    /// Code
    /// </summary>
    Code = 9
  }
}
