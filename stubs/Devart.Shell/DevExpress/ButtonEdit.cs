// Stand-ins for the control library's check box and button editor, with their settings objects,
// as the documenter's option pages use them: WinForms controls of the same names with the members
// called.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.Utils
{
	public enum DefaultBoolean
	{
		Default,
		True,
		False
	}

	/// <summary>
	/// Accepted where an editor's look is given; the editors here keep the system's look.
	/// </summary>
	public class SerializableAppearanceObject
	{
	}

	/// <summary>
	/// Accepted where a key is given to a button; the buttons here are clicked with the mouse.
	/// </summary>
	public class KeyShortcut
	{
		public KeyShortcut(Keys key)
		{
		}
	}
}

namespace DevExpress.XtraEditors.Controls
{
	/// <summary>
	/// A button of a ButtonEdit: a glyph button shows its caption, the others their kind's sign.
	/// </summary>
	public class EditorButton
	{
		private string caption;
		private bool visible;

		public EditorButton()
			: this(ButtonPredefines.Ellipsis, string.Empty, -1, true, true, false, ImageLocation.Default, null, null, null, string.Empty, null, null, true)
		{
		}

		public EditorButton(ButtonPredefines kind, string caption, int width, bool enabled, bool visible, bool isLeft, ImageLocation imageLocation, Image image,
			KeyShortcut shortcut, SerializableAppearanceObject appearance, string toolTip, object tag, object superTip, bool enableImageTransparency)
		{
			Kind = kind;
			this.caption = caption;
			Width = width;
			Enabled = enabled;
			this.visible = visible;
			IsLeft = isLeft;
		}

		internal event EventHandler Changed;

		public ButtonPredefines Kind { get; private set; }
		public int Width { get; private set; }
		public bool Enabled { get; private set; }
		public bool IsLeft { get; private set; }

		public string Caption
		{
			get { return caption; }
			set
			{
				caption = value;
				Changed?.Invoke(this, EventArgs.Empty);
			}
		}

		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
				Changed?.Invoke(this, EventArgs.Empty);
			}
		}
	}

	public class EditorButtonCollection : Collection<EditorButton>
	{
		internal event EventHandler Changed;

		public void AddRange(EditorButton[] buttons)
		{
			foreach (EditorButton button in buttons)
				Add(button);
		}

		protected override void InsertItem(int index, EditorButton item)
		{
			base.InsertItem(index, item);
			item.Changed += (sender, e) => Changed?.Invoke(this, EventArgs.Empty);
			Changed?.Invoke(this, EventArgs.Empty);
		}
	}

	public delegate void ButtonPressedEventHandler(object sender, ButtonPressedEventArgs e);

	public class ButtonPressedEventArgs : EventArgs
	{
	}
}

namespace DevExpress.XtraEditors.Repository
{
	/// <summary>
	/// A check box's settings; with AllowHtmlDraw the caption's tags are dropped.
	/// </summary>
	public class RepositoryItemCheckEdit : ISupportInitialize
	{
		private readonly CheckEdit owner;
		private string caption;
		private DefaultBoolean allowHtmlDraw;

		internal RepositoryItemCheckEdit(CheckEdit owner)
		{
			this.owner = owner;
		}

		public DefaultBoolean AllowHtmlDraw
		{
			get { return allowHtmlDraw; }
			set
			{
				allowHtmlDraw = value;
				Caption = caption;
			}
		}

		public bool AutoWidth
		{
			get { return owner.AutoSize; }
			set { owner.AutoSize = value; }
		}

		public string Caption
		{
			get { return caption; }
			set
			{
				caption = value;
				owner.Text = allowHtmlDraw == DefaultBoolean.True ? Regex.Replace(value ?? string.Empty, "<[^>]*>", string.Empty) : value;
			}
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	public class RepositoryItemButtonEdit : ISupportInitialize
	{
		internal RepositoryItemButtonEdit()
		{
			Buttons = new EditorButtonCollection();
		}

		public EditorButtonCollection Buttons { get; private set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}
}

namespace DevExpress.XtraEditors
{
	public class CheckEdit : CheckBox, ISupportInitialize
	{
		public CheckEdit()
		{
			Properties = new RepositoryItemCheckEdit(this);
		}

		public RepositoryItemCheckEdit Properties { get; private set; }

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}
	}

	/// <summary>
	/// A text box with buttons beside it, at least as high as the buttons' text needs; a click on
	/// an enabled button raises ButtonClick.
	/// </summary>
	public class ButtonEdit : Panel, ISupportInitialize
	{
		private readonly TextBox box = new TextBox { Dock = DockStyle.Fill };

		public ButtonEdit()
		{
			Properties = new RepositoryItemButtonEdit();
			Properties.Buttons.Changed += (sender, e) => ShowButtons();
			box.TextChanged += (sender, e) => OnTextChanged(e);
			box.Validating += (sender, e) => OnValidating(e);
			box.Validated += (sender, e) => OnValidated(e);
			Controls.Add(box);
			MinimumSize = new Size(0, box.PreferredHeight + 2);
		}

		public event ButtonPressedEventHandler ButtonClick;

		public RepositoryItemButtonEdit Properties { get; private set; }

		public override string Text
		{
			get { return box.Text; }
			set { box.Text = value; }
		}

		public void BeginInit()
		{
		}

		public void EndInit()
		{
		}

		private void ShowButtons()
		{
			SuspendLayout();
			while (Controls.Count > 1)
			{
				Control old = Controls[1];
				Controls.RemoveAt(1);
				old.Dispose();
			}
			foreach (EditorButton button in Properties.Buttons)
			{
				if (!button.Visible)
					continue;
				string text = button.Kind == ButtonPredefines.Glyph ? button.Caption : "…";
				Button control = new Button { Text = text, Enabled = button.Enabled, Dock = button.IsLeft ? DockStyle.Left : DockStyle.Right };
				control.Width = button.Width > 0 ? button.Width : TextRenderer.MeasureText(text, Font).Width + 16;
				control.Click += (sender, e) => ButtonClick?.Invoke(this, new ButtonPressedEventArgs());
				Controls.Add(control);
			}
			box.BringToFront();
			ResumeLayout();
		}
	}
}
