/*
 * Manages notes with a change stream, awaitable lookup by client id or server id, synchronous
 * creation, the latest note and an aggregate sync status.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Core.Media.Syncing;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Records.Model;

public interface INotesService
{
    ISyncStatusAggregator SyncStatus { get; }

    IObservable<IChangeSet<INote, string>> ConnectToNoteChanges();

    Task<INote> GetNoteAsync(string clientId);

    /// <summary>
    /// A note can be found by either of its two ids, client or server.
    /// </summary>
    Task<INote> GetNoteByServerIdAsync(string serverId);
    INote CreateNote();
    INote LatestNote { get; }
}
