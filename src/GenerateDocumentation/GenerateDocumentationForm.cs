using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.SytaTor;
using Devart.SytaTor.Documenter;
using Devart.SytaTor.Documenter.Model;
using DocumenterHost;
using HtmlOptions;
using OptionsPages;
using PdfOptions;

namespace GenerateDocumentation
{
	/// <summary>
	/// Asks for the documentation's format and, on that format's options page, where it goes;
	/// Generate applies the page's options and closes, unless the folder or file name is not
	/// valid. The format first shown is the document's, or, not chosen yet, the one the file
	/// name's extension tells, which the document then takes.
	/// </summary>
	internal class GenerateDocumentationForm : Form
	{
		private readonly RadioButton html = new RadioButton { Name = "html", Text = "HTML", Image = Devart.SytaTor.Documenter.Resources.html, TextImageRelation = TextImageRelation.ImageBeforeText, Location = new Point(12, 12), Width = 90 };
		private readonly RadioButton pdf = new RadioButton { Name = "pdf", Text = "PDF", Image = Devart.SytaTor.Documenter.Resources.pdf, TextImageRelation = TextImageRelation.ImageBeforeText, Location = new Point(12, 40), Width = 90 };
		private readonly Panel pagePanel = new Panel { Name = "page", Location = new Point(116, 12), Size = new Size(392, 156) };
		private DesignDocument document;
		private IOptionsPage page;

		public GenerateDocumentationForm()
		{
			Text = "Generate Documentation";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(520, 214);
			Button generate = new Button { Name = "generate", Text = "&Generate", Location = new Point(352, 180), Width = 75 };
			Button cancel = new Button { Name = "cancel", Text = "Cancel", Location = new Point(433, 180), Width = 75, DialogResult = DialogResult.Cancel };
			generate.Click += OnGenerate;
			html.CheckedChanged += (sender, e) => ShowPage();
			Controls.AddRange(new Control[] { html, pdf, pagePanel, generate, cancel });
			AcceptButton = generate;
			CancelButton = cancel;
		}

		public void SetDocument(DesignDocument value)
		{
			document = value;
			GenerationOptions options = document.Properties.GetOptions();
			// Not chosen yet, a ".pdf" name is taken for PDF; any other is the HTML folder as it is.
			if (options.FileFormat == FileFormat.AutodetectFromFileExtension && string.Equals(Path.GetExtension(options.FileName), ".pdf", StringComparison.OrdinalIgnoreCase))
				options.FileFormat = FileFormat.Pdf;
			(options.FileFormat == FileFormat.Pdf ? pdf : html).Checked = true;
			ShowPage();
		}

		/// <summary>
		/// The chosen format's page, bound anew to the document's options.
		/// </summary>
		private void ShowPage()
		{
			if (document == null)
				return;
			if (page != null)
				((Control)page).Dispose();
			if (html.Checked)
			{
				HtmlOptionsPage htmlPage = new HtmlOptionsPage();
				htmlPage.BindOptions(document);
				page = htmlPage;
			}
			else
			{
				PdfOptionsPage pdfPage = new PdfOptionsPage();
				pdfPage.Bind(document);
				page = pdfPage;
			}
			((Control)page).Dock = DockStyle.Fill;
			pagePanel.Controls.Add((Control)page);
		}

		private void OnGenerate(object sender, EventArgs e)
		{
			// The page's editors write their bindings when validated; the one last edited may
			// not have lost its focus (Mono leaves it focused when a button is clicked).
			ValidateChildren();
			page.ApplyOptions();
			if (!FileUtils.IsFileOrFolderPathValid(document.Properties.GetOptions().FileName))
			{
				ServiceManager.Messages.ShowWarning(this, DocumenterSR.ErrorDocumentationPathInvalid);
				return;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
