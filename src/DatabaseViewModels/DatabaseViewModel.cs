namespace DatabaseViewModels
{
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.Documenter.ViewModel;

	/// <summary>
	/// View model of a database page.
	/// </summary>
	internal class DatabaseViewModel : ObjectViewModel
	{
		public DatabaseViewModel(int index, IDocModel model, IIncludedSection includedSection)
			: base(index, model, includedSection)
		{
		}
	}
}
