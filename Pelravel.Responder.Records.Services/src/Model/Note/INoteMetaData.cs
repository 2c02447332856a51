/*
 * The creation time, last modification time and creation location of a note, which convert into
 * the notes gateway's creation and last-modified DTOs.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;

namespace Pelravel.Responder.Records.Services.Model.Note;

public interface INoteMetaData
{
    DateTimeOffset CreationTime { get; }
    DateTimeOffset LastModificationTime { get; }

    NoteLocation CreationLocation { get; }

    CreationMetadata ToCreationDto();
    LastModifiedMetadata ToLastModifiedDto();
}
