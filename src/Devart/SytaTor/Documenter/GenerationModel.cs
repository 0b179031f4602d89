/*
 * Holds the cover-page and generation settings as a DocModel named "CoverPage", with defaults set
 * in the constructor: breadcrumbs on, empty texts, the default logo and the
 * "bootstrap/Default.css" style.
 */
using System;
using System.Globalization;

namespace Devart.SytaTor.Documenter
{
	/// <summary>
	/// View model for documentation generation.
	/// </summary>
	public class GenerationModel : DocModel
	{
		/// <summary>
		/// Static and writable, read only in the constructor, so a change affects only models
		/// created afterwards.
		/// </summary>
		public static string ProjectLogoDefault = "logo.svg";

		#region constructor

		public GenerationModel()
            : base("CoverPage")
        {
            this.Name = "CoverPage";

            DisplayName = DocumenterSR.CoverPageDisplayName;
            this.EnableBreadcrumbs = true;
            // A .NET date format string: day and month as two digits, then the four-digit year.
            this.CreatedDateFormat = "dd/MM/yyyy";
            this.Copyright = DocumenterSR.AllRightsReserved;
        	this.Header = this.Title = this.Author = this.Description = String.Empty;
			this.TitleImage = ProjectLogoDefault;
			this.Style = String.Format(CultureInfo.InvariantCulture, "bootstrap/{0}.css", "Default");
		}

		#endregion constructor

		#region properties

		public bool EnableBreadcrumbs { get; set; }
		public string Title { get; set; }
		public string TitleImage { get; set; }
		public string Description { get; set; }
		public string Header { get; set; }
		public string Author { get; set; }
		public string CreatedDateFormat { get; set; }
		public string Copyright { get; set; }
		public string Style { get; set; }

		#endregion properties
	}
}
