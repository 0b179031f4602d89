using System.Linq;

namespace Devart.SytaTor.Documenter.Model
{
	/// <summary>
	/// A key, index or constraint an object takes part in: its kind (the key icon's name), its
	/// description, and the member of the owner that lists it.
	/// </summary>
	public class KeyModelInfo
	{
		public string ObjectType { get; set; }

		public string Description { get; set; }

		public string KeyMember { get; set; }

		/// <summary>
		/// How many indexes an "Index" entry stands for.
		/// </summary>
		public int KeyCount { get; set; }
	}

	/// <summary>
	/// The keys a column or index takes part in; shown as their descriptions.
	/// </summary>
	public class KeyModelReference
	{
		public KeyModelReference(KeyModelInfo[] keys)
		{
			Keys = keys;
		}

		public KeyModelInfo[] Keys { get; private set; }

		public override string ToString()
		{
			return string.Join("; ", Keys.Select(k => k.Description));
		}
	}
}
