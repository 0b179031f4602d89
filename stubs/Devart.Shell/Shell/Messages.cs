// Stand-in for the shell framework's message boxes (one with buttons of the caller's texts) and
// its trace of errors.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell
{
	public sealed class MessageService
	{
		/// <summary>
		/// The product's name.
		/// </summary>
		public string DefaultCaption
		{
			get { return ServiceManager.Shell?.ProductInfo?.GetString(ProductInfoString.ProductName) ?? Application.ProductName; }
		}

		public void ShowWarning(IWin32Window owner, string message)
		{
			ShowCustomMessage(owner, message, DefaultCaption, new[] { "OK" }, 0, 0, MessageBoxIcon.Warning);
		}

		/// <summary>
		/// The index of the button pressed; cancelButton's when the box is closed otherwise.
		/// </summary>
		public int ShowCustomMessage(IWin32Window owner, string message, string caption, string[] buttons, int defaultButton, int cancelButton, MessageBoxIcon icon)
		{
			using (Form form = new Form { Text = caption, FormBorderStyle = FormBorderStyle.FixedDialog, MinimizeBox = false, MaximizeBox = false, ShowInTaskbar = false, StartPosition = FormStartPosition.CenterParent, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink })
			{
				int pressed = cancelButton;
				Icon image = icon == MessageBoxIcon.Error ? SystemIcons.Error : icon == MessageBoxIcon.Warning ? SystemIcons.Warning : null;
				TableLayoutPanel body = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, Padding = new Padding(8) };
				if (image != null)
					body.Controls.Add(new PictureBox { Image = image.ToBitmap(), SizeMode = PictureBoxSizeMode.AutoSize }, 0, 0);
				body.Controls.Add(new Label { Name = "message", Text = message, AutoSize = true, MaximumSize = new Size(420, 0), Margin = new Padding(8) }, 1, 0);
				FlowLayoutPanel row = new FlowLayoutPanel { AutoSize = true, Anchor = AnchorStyles.Right };
				for (int i = 0; i < buttons.Length; i++)
				{
					int index = i;
					Button button = new Button { Name = "button" + i, Text = buttons[i], AutoSize = true };
					button.Click += (sender, e) => { pressed = index; form.Close(); };
					row.Controls.Add(button);
				}
				body.Controls.Add(row, 0, 1);
				body.SetColumnSpan(row, 2);
				form.Controls.Add(body);
				if (defaultButton >= 0 && defaultButton < buttons.Length)
					form.AcceptButton = (Button)row.Controls[defaultButton];
				form.ShowDialog(owner ?? ServiceManager.MainWindow);
				return pressed;
			}
		}
	}

	public static class Tracer
	{
		/// <summary>
		/// Writes the error to the error output.
		/// </summary>
		public static void WriteException(Exception exception)
		{
			Console.Error.WriteLine(exception);
		}
	}
}
