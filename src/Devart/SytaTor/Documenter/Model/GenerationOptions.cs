namespace Devart.SytaTor.Documenter.Model
{
	/// <summary>
	/// Where the documentation is written and how: the folder (HTML) or file (PDF), the format,
	/// a timestamp appended to the name, and whether it opens once written.
	/// </summary>
	public class GenerationOptions
	{
		public GenerationOptions()
		{
			FileFormat = FileFormat.AutodetectFromFileExtension;
		}

		public string FileName { get; set; }

		public FileFormat FileFormat { get; set; }

		public bool AppendTimestamp { get; set; }

		public bool OpenAfterGeneration { get; set; }
	}
}
