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
    Code = 9,

    // The model builders name the presentations in their own words; each name below stands for
    // the presentation above that its members take.
    Html = Text, Description = Text, Attribute = Text, TextArea = Text, ExplicitLongText = Text,
    Message = Text, MultiLineText = Text, Plain = Text, PlainText = Text, Snippet = Text,
    Bookmark = Text, Object = Text, ModelReferenceKey = Text, MultiLine = Text, Default = Text,
    Header = Property, Class = Property, Boolean = Property, Link = Property, MultiValue = Property,
    Detailed = Property, Normal = Property, Common = Property,
    NameValueCollection = PropertyTable, Standard = PropertyTable,
    Model = Table, DataTable = Table, Block = Table, Grid = Table, PropertyList = Table,
    TableMembers = Table, Permissions = Table, TreeList = Table,
    SelfAuxiliary = SectionsToInclude,
    CollapsedObject = ListOfIncluded,
    References = List, ReferenceList = List, ReferenceLink = List, EnumeratedReferenceLink = List,
    DependencyList = List, DocModelList = List, DropdownList = List, RefAndDescr = List,
    SortedList = List, LinkTable = List, File = List, Service = List, Image = List, Short = List,
    Group = List, Collection = List,
    SqlScript = Script, ScriptRTF = Script, ScriptText = Script, SourceCode = Script, Sql = Script,
    SqlDocument = Script, CodeScript = Script
  }
}
