namespace Devart.SytaTor.Documenter
{
	/// <summary>
	/// A named value of a documented object and how it is presented.
	/// </summary>
	public class Property : IProperty
	{
		public Property(string name, object value)
			: this(name, value, PresentationType.Property, true, string.Empty)
		{
		}

		public Property(string name, object value, bool visible)
			: this(name, value, PresentationType.Property, visible, string.Empty)
		{
		}

		public Property(string name, object value, PresentationType presentationType, string displayName)
			: this(name, value, presentationType, true, displayName)
		{
		}

		public Property(string name, object value, PresentationType presentationType, bool visible, string displayName)
		{
			Name = name;
			Value = value;
			PresentationType = presentationType;
			Visible = visible;
			DisplayName = displayName;
		}

		public string Name { get; private set; }

		public object Value { get; set; }

		public PresentationType PresentationType { get; private set; }

		public bool Visible { get; set; }

		public string DisplayName { get; set; }
	}
}
