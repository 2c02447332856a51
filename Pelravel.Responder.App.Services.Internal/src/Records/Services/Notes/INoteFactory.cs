/*
 * Builds Note models in three ways: empty, from a locally saved note, or from a downloaded gateway
 * note with an optional timestamp and ETag. It also creates the pending tasks that save or send a
 * note.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Note;
using Pelravel.Responder.App.Services.Internal.Records.Repositories;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.App.Services.Internal.Records.Services.Notes;

public interface INoteFactory
{
    Note CreateEmpty();

    Note CreateFromSaved(SavedNote saved);

    Note CreateFromDownloaded(Pelravel.Responder.Core.GatewayClients.Generated.Notes.Note downloaded, DateTimeOffset? dateTimeOffset, string eTag);

    IPendingTask CreateSavePendingTask(Note note);

    IPendingTask CreateSendPendingTask(Note note);
}
