// Stand-ins for small parts of the product family's base libraries: argument checks, event
// arguments with a value, and the names of object types for people.
using System;

namespace Devart
{
	public static class Guard
	{
		public static void ArgumentNotNull(object value, string name)
		{
			if (value == null)
				throw new ArgumentNullException(name);
		}
	}

	public class EventArgs<T> : EventArgs
	{
		public EventArgs(T value)
		{
			Value = value;
		}

		public T Value { get; private set; }
	}
}

namespace Devart.SytaTor
{
	public static class SytaTorUtils
	{
		/// <summary>
		/// The name of a kind of object for people, e.g. "Tables" for "Table" in plural.
		/// </summary>
		public static string GetStringResourceByType(string typeName, bool plural)
		{
			return DbObjectType.Words(typeName, plural);
		}
	}
}
