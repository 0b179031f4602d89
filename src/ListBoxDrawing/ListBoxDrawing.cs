/*
 * Delegate type for handlers that draw one list box item from DevExpress draw arguments.
 */
using DevExpress.XtraEditors;

namespace ListBoxDrawing
{
	internal delegate void ListBoxDrawHandler(object sender, ListBoxDrawItemEventArgs e);
}
