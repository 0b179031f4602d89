using Devart.SytaTor.Documenter.ViewModel;
using Devart.Shell;
using System;

/// <summary>
/// Class to support the TreeNode events
/// </summary>
internal class TreeNodeRenameEvent : CompositePresentationEvent<Tuple<TreePresenter, TreeNodeViewModel>>
{
}
