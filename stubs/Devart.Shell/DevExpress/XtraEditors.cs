// Stand-ins for the control library's editors that the studio's pages use: WinForms controls of
// the same names with the members called.
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
	public enum LabelAutoSizeMode
	{
		None,
		Horizontal,
		Vertical
	}

	public enum ImageLocation
	{
		Default,
		MiddleCenter,
		MiddleLeft
	}

	public class LabelControl : Label
	{
		/// <summary>
		/// Accepted; the text is shown as plain text.
		/// </summary>
		public bool AllowHtmlString { get; set; }

		public LabelAutoSizeMode AutoSizeMode
		{
			get { return AutoSize ? LabelAutoSizeMode.Horizontal : LabelAutoSizeMode.None; }
			set { AutoSize = value != LabelAutoSizeMode.None; }
		}
	}

	public class PanelControl : Panel
	{
		public new BorderStyles BorderStyle
		{
			get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default; }
			set { base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
		}
	}

	/// <summary>
	/// Text shown as a link; a click raises OpenLink and, unless a handler took it, opens the text
	/// as an address.
	/// </summary>
	public class HyperLinkEdit : LinkLabel
	{
		public event OpenLinkEventHandler OpenLink;

		public HyperLinkEdit()
		{
			AutoEllipsis = true;
		}

		public new BorderStyles BorderStyle
		{
			get { return base.BorderStyle == System.Windows.Forms.BorderStyle.None ? BorderStyles.NoBorder : BorderStyles.Default; }
			set { base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle; }
		}

		protected override void OnLinkClicked(LinkLabelLinkClickedEventArgs e)
		{
			base.OnLinkClicked(e);
			OpenLinkEventArgs args = new OpenLinkEventArgs(Text);
			OpenLink?.Invoke(this, args);
			if (!args.Handled)
				Devart.Shell.Common.Utils.MiscUtils.OpenLinkNewWindow(null, args.EditValue as string, null);
		}
	}

	public class ListBoxDrawItemEventArgs : EventArgs
	{
	}
}

namespace DevExpress.XtraEditors.Controls
{
	public enum BorderStyles
	{
		Default,
		NoBorder
	}

	public enum ButtonPredefines
	{
		Ellipsis,
		Glyph,
		Close,
		Left,
		Right
	}

	public delegate void OpenLinkEventHandler(object sender, OpenLinkEventArgs e);

	public class OpenLinkEventArgs : EventArgs
	{
		public OpenLinkEventArgs(object editValue)
		{
			EditValue = editValue;
		}

		public object EditValue { get; set; }
		public bool Handled { get; set; }
	}
}
