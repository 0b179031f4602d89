using System;
using Devart.Shell;
using Devart.SytaTor.Documenter.ViewModel;

/// <summary>
/// Class to support the Selected Node Changed event
/// </summary>
internal class SelectedNodeChangedEvent : CompositePresentationEvent<Tuple<TreePresenter, TreeNodeViewModel>>
{
}
