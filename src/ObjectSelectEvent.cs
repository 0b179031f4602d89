using Devart.SytaTor.Documenter.ViewModel;
using Devart.Shell;
using System;

/// <summary>
/// Class to support the Object select events
/// </summary>
internal class ObjectSelectEvent : CompositePresentationEvent<ObjectViewModel>
{

}
