/*
 * Defines an incident note: a described, typed record that holds ordered text and media items,
 * evidence references, case links, tags and metadata. It tracks save, send, delete and receive
 * statuses separately. Callers change content through Edit, the Add methods, SetDescription and
 * MarkForDeletion, and learn of changes through the status, description and EditingComplete
 * events. Items, EvidenceItems, Links and Tags each raise their own events, so a view may need to
 * listen at both levels.
 */
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Records.Events;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.App.Services.Records.Model.Note.Links;
using Pelravel.Responder.App.Services.Records.Model.Note.Tags;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Records.Model.Note;

public interface INote : IToDoItem, IAssociateIncident
{
    string ServerId { get; }
    string ClientId { get; }
    string Description { get; }
    NoteType NoteType { get; }

    INoteMetaData MetaData { get; }
    INoteLinks Links { get; }
    INoteTags Tags { get; }
    INoteItemCollection Items { get; }
    INoteEvidenceItemCollection EvidenceItems { get; }

    SaveStatus SaveStatus { get; }
    SendStatus SendStatus { get; }
    DeleteStatus DeleteStatus { get; }
    ReceiveStatus ReceiveStatus { get; }
    ISyncStatusSummary NoteSyncSummary { get; }

    /// <summary>
    /// The index defaults to -1 when omitted, and the implementation decides where that value
    /// places the item. The created item is returned so the caller can keep working with it.
    /// </summary>
    ITextNoteItem AddTextItem(string text, int index = -1);
    IMediaNoteItem AddMediaItem(IEvidenceItem item, int index = -1);

    /// <summary>
    /// Takes serialized JSON of an existing item instead of an IEvidenceItem, with the evidence
    /// type passed alongside it.
    /// </summary>
    IMediaNoteItem AddExistingMediaItemJsonDto(string json
        , EvidenceType type
        , int index = -1);

    void AddAttachment(IEvidenceItem item);

    /// <summary>
    /// The update action is nullable, so Edit may be called with no change action at all.
    /// </summary>
    void Edit(Action? update);
    bool ContainsText(string searchText);
    void MarkForDeletion();
    void StopEditing();
    void SetDescription(string description);
    void RemoveMediaItemsWithAttachmentId(string attachmentId);

    event EventHandler? SaveStatusChanged;
    event EventHandler? SyncStatusChanged;
    event EventHandler<ServerUpdateEventArgs>? UpdatedFromServer;
    event EventHandler? DeleteStatusChanged;
    event EventHandler? ReceiveStatusChanged;
    event EventHandler? EditingComplete;
    event EventHandler? DescriptionChanged;
}

public interface INoteMetaData
{
    DateTimeOffset CreationTime { get; }
    DateTimeOffset LastModificationTime { get; }
    NoteLocation CreationLocation { get; }
    CreationMetadata ToCreationDto();
    LastModifiedMetadata ToLastModifiedDto();
}
