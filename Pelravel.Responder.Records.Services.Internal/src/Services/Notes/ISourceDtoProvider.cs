/*
 * Returns gateway notes metadata DTOs: last-modified metadata from a timestamp, and creation
 * metadata from a timestamp and an optional note location.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;

namespace Pelravel.Responder.Records.Services.Internal.Services.Notes
{
    public interface ISourceDtoProvider
    {
        LastModifiedMetadata GetCachedSource(DateTimeOffset lastModifiedDateTime);
        CreationMetadata GetCachedCreationSource(DateTimeOffset creationDateTime, NoteLocation? creationLocation);
    }
}
