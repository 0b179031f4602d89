using System.Collections.Generic;

namespace Devart.SytaTor.Documenter
{
	/// <summary>
	/// A list held by a member that can be switched into or out of the documentation as a whole.
	/// </summary>
	public class IncludableList<T> : List<T>, IIncludable
	{
		public IncludableList(int capacity)
			: base(capacity)
		{
			Included = true;
		}

		public bool Included { get; set; }
	}
}
