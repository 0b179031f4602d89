/*
 * Documenter error derived from MessageException that can also name the database involved; only
 * the three-argument constructor sets DatabaseName, and every other constructor leaves it null.
 */
using System;
using Devart.Shell;

namespace Devart.SytaTor.Documenter
{
	[Serializable]
	public class DocumenterException : MessageException
	{
		public string DatabaseName { get; private set; }

		public DocumenterException(string message, Exception inner, string database)
			: base(message, inner)
		{
			DatabaseName = database;
		}

		public DocumenterException() { }

		public DocumenterException(string message) : base(message) { }
		/// <summary>
		/// Only the message is copied; the given exception is not kept as the inner exception.
		/// </summary>
		public DocumenterException(Exception e) : base(e.Message) { }
		public DocumenterException(string message, Exception inner) : base(message, inner) { }

	}
}
