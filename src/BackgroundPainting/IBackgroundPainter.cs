/*
 * Contract for painting a control's background, picking a color from two floats, and signalling
 * content resizes.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace BackgroundPainting
{
	internal interface IBackgroundPainter
	{
		void DrawBackground(Control p0, Graphics p1, Rectangle p2, Point p3);
		Color GetBackColor(float p0, float p1);
		event EventHandler ContentResized;
	}
}
