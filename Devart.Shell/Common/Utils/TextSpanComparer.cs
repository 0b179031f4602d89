/*
 * Orders text spans by start point, then by end point, comparing points by row (Y) before column
 * (X).
 */
using System.Collections.Generic;
using System.Drawing;

namespace Devart.Shell.Common.Utils {
  public class TextSpanComparer : IComparer<TextSpan> {
    int  Compare(Point a, Point b) {
      int res = a.Y - b.Y;
      if (res == 0)
        res = a.X - b.X;
      return res;
    }

    public int Compare(TextSpan x, TextSpan y) {
      var res = Compare(x.Start, y.Start);
      if (res != 0)
        return res;
      // When the starts are equal, the span that ends earlier sorts first.
      res = Compare(x.End, y.End);
      return res;
    }
  }
}
