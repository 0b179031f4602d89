/*
 * Contract for a fillable panel with a minimal size, a background painter frame and a resize
 * event.
 */
using System;
using System.Drawing;
using System.Data.Common;
using BackgroundPainting;

namespace ContentLayout
{
	internal interface IContentPanel
	{
		void Fill();
		Size MinimalSize { get;}
		IBackgroundPainter Frame { get; set;}
		event EventHandler ContentResized;
	}
}
