/*
 * Serves notes through a change stream keyed by string and through asynchronous lookups by client
 * id or server id, either of which can yield null. It also creates new notes and exposes an
 * aggregate sync status.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model.Note;
using DynamicData;

namespace Pelravel.Responder.Records.Services.Model;

public interface INotesService
{
    ISyncStatusAggregator SyncStatus { get; }

    //Will contain the latest note unless completed or segregated.
    INote? LatestNote { get; }

    IObservable<IChangeSet<INote, string>> ConnectToNoteChanges();
    Task<INote?> GetNoteAsync(string clientId);
    Task<INote?> GetNoteByServerIdAsync(string serverId);
    INote CreateNote();
}
