/*
 * A note that is edited on the device and kept in step with a server, and that is also a to-do
 * item. It exposes metadata, links to incident records, tags and an ordered collection of text and
 * media items. It reports save, send, delete and receive statuses separately, and each status has
 * its own change event.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.Services.Model.Note.Links;
using Pelravel.Responder.Records.Services.Model.Note.Tags;
using System;

namespace Pelravel.Responder.Records.Services.Model.Note;

public interface INote : IToDoItem
{
    string ServerId { get; }
    string ClientId { get; } // immutable value to act as static client-side Id while ServerId does not exist

    INoteMetaData MetaData { get; }
    
    INoteLinks Links { get; }
    INoteTags Tags { get; }
    INoteItemCollection Items { get; }

    // States (Save, Sync, Delete)
    SaveStatus SaveStatus { get; }
    SendStatus SendStatus { get; }
    DeleteStatus DeleteStatus { get; }
    ReceiveStatus ReceiveStatus { get; }
    ISyncStatusSummary NoteSyncSummary { get; }

    /// <summary>
    /// Each add method takes an optional index that defaults to -1, while AddItemAtIndex requires
    /// an explicit index.
    /// </summary>
    ITextNoteItem AddTextItem(string text, int index = -1);
    IMediaNoteItem AddMediaItem(IEvidenceItem item, int index = -1);
    /// <summary>
    /// Builds the media item from its serialized JSON and evidence type, rather than from an
    /// evidence object.
    /// </summary>
    IMediaNoteItem AddExistingMediaItemJsonDto(string json, EvidenceType type, int index = -1);
    void AddItemAtIndex(INoteItem item, int index);

    void Edit(Action update);
    bool ContainsText(string searchText);


    void MarkForDeletion();
    void StopEditing();


    event EventHandler SaveStatusChanged;
    event EventHandler SyncStatusChanged;
    event EventHandler<Events.ServerUpdateEventArgs> UpdatedFromServer;
    event EventHandler DeleteStatusChanged;
    event EventHandler ReceiveStatusChanged;
    event EventHandler EditingComplete;
}
