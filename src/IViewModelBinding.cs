/*
 * Declares binding a data binding to a given embedded web browser.
 */
using Devart.Cef;
using Devart.SytaTor.Documenter;

internal interface IViewModelBinding
{
  void BindModel(DataBinding binding, WebBrowser browser);
}
