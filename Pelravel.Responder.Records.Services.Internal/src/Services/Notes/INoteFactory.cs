/*
 * Creates notes in three ways: empty, from a saved snapshot, or from a downloaded gateway note DTO
 * with an optional timestamp and ETag. It also builds the pending tasks that save or send a given
 * note.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Records.Services.Internal.Repositories;

namespace Pelravel.Responder.Records.Services.Internal.Services.Notes
{
    public interface INoteFactory
    {
        Model.Note.Note CreateEmpty();

        Model.Note.Note CreateFromSaved(SavedNote saved);

        Model.Note.Note CreateFromDownloaded(Note downloaded, DateTimeOffset? dateTimeOffset, string? eTag);

        IPendingTask CreateSavePendingTask(Model.Note.Note note);

        IPendingTask CreateSendPendingTask(Model.Note.Note note);
    }
}
