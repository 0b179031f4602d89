// Stand-in for the shell framework's message exception: an error whose message is shown to the
// user as it is.
using System;

namespace Devart.Shell
{
	[Serializable]
	public class MessageException : Exception
	{
		public MessageException()
		{
		}

		public MessageException(string message)
			: base(message)
		{
		}

		public MessageException(string message, Exception inner)
			: base(message, inner)
		{
		}
	}
}
