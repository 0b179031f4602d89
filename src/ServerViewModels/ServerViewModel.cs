namespace ServerViewModels
{
	using Devart.SytaTor.Documenter;
	using Devart.SytaTor.Documenter.ViewModel;

	/// <summary>
	/// View model of a server page.
	/// </summary>
	internal class ServerViewModel : ObjectViewModel
	{
		public ServerViewModel(int index, IDocModel model, IIncludedSection includedSection)
			: base(index, model, includedSection)
		{
		}
	}
}
