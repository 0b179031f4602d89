/*
 * Declares a shell presentation event whose payload is a design document.
 */
using Devart.Shell;

internal class DocumentCreatedEvent : CompositePresentationEvent<DocumenterHost.DesignDocument>
{

}
