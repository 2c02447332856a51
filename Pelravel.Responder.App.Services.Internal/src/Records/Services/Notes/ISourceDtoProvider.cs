/*
 * Supplies last-modified and creation metadata objects for notes, built from a timestamp and, for
 * creation, a note location.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Notes;

public interface ISourceDtoProvider
{
    LastModifiedMetadata GetCachedSource(DateTimeOffset lastModifiedDateTime);

    CreationMetadata GetCachedCreationSource(DateTimeOffset creationDateTime, NoteLocation creationLocation);
}
