// Stand-in for the shell framework's text span: a stretch of text from a start to an end
// position, X being the column and Y the line.
using System.Drawing;

namespace Devart.Shell
{
	public struct TextSpan
	{
		public TextSpan(Point start, Point end)
		{
			Start = start;
			End = end;
		}

		public Point Start { get; set; }
		public Point End { get; set; }
	}
}
