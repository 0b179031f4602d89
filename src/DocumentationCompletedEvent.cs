/*
 * Declares a shell presentation event carrying an untyped object payload.
 */
using System;
using Devart.Shell;

internal class DocumentationCompletedEvent : CompositePresentationEvent<Object>
{
}
