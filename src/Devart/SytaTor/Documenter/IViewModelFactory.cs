using System.ComponentModel;

using Devart.SytaTor.Documenter.Presenter;

namespace Devart.SytaTor.Documenter
{
  /// <summary>
  /// ViewModel interface for the main form
  /// </summary>
  public interface IViewModelFactory
  {
    /// <summary>
    /// Creates the view model.
    /// </summary>
    /// <param name="presenterId">The presenter id.</param>
    /// <param name="model">The doc model.</param>
    /// <param name="includedSection">The included section.</param>
    /// <returns></returns>
    INotifyPropertyChanged CreateViewModel(int presenterId, IDocModel model, IIncludedSection includedSection);
  }
}
