namespace Devart.SytaTor
{
	/// <summary>
	/// Captions of the documenter's option pages.
	/// </summary>
	public static class DocumenterRes
	{
		public const string HtmlOptionsPage_chkAppendTimestamp_Properties_Caption = "Append timestamp to the folder name";
		public const string HtmlOptionsPage_chkOpen_Properties_Caption = "Open documentation after generation";
		public const string HtmlOptionsPage_lbPath_Text = "Folder:";
		public const string PdfOptionsPage_chkAppendTimestamp_Properties_Caption = "Append timestamp to the file name";
		public const string PdfOptionsPage_chkOpen_Properties_Caption = "Open documentation after generation";
		public const string PdfOptionsPage_lbPath_Text = "File name:";
	}
}
