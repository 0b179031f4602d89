/*
 * Declares a shell presentation event carrying a preview presenter and a string.
 */
using Devart.Shell;
using System;

internal class TreeNodeEvents : CompositePresentationEvent<Tuple<PreviewPresenter, string>>
{
}
