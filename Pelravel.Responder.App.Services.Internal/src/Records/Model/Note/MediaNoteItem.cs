/*
 * A note item that wraps one evidence item. Its key, type, content type, id and sync summary are
 * all read straight from that evidence. It is serialized only once the evidence has a start time.
 * It converts to a gateway media DTO that carries only the attachment id.
 */
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class MediaNoteItem : BaseNoteItem, IMediaNoteItem
{
    private readonly IEvidenceItem _evidenceItem;

    public MediaNoteItem(INoteInternal parent, IEvidenceItem evidenceItem) : base(parent)
    {
        _evidenceItem = evidenceItem;
    }

    public EvidenceKey EvidenceKey => EvidenceItem.EvidenceKey;

    public IEvidenceItem EvidenceItem => _evidenceItem;

    public EvidenceType EvidenceType => _evidenceItem.EvidenceType;

    public string ContentType => EvidenceItem.ContentType;

    public string? Id => EvidenceItem.Id;

    public override NoteItemType Type => NoteItemType.Media;

    public ISyncStatusSummary SyncStatusSummary => EvidenceItem.SyncSummary;

    /// <summary>
    /// Read under the parent note's lock; evidence with no StartTime yet is left out.
    /// </summary>
    public override bool ShouldSerialize()
    {
        lock (Lock)
        {
            return _evidenceItem.StartTime.HasValue;
        }
    }

    public override Core.GatewayClients.Generated.Notes.MediaNoteItem ToDto()
    {
        var itemDto = new Core.GatewayClients.Generated.Notes.MediaNoteItem();
        Populate(itemDto);
        return itemDto;
    }

    private void Populate(Core.GatewayClients.Generated.Notes.MediaNoteItem itemDto)
    {
        // Only the attachment id is set, taken from the evidence Id, which may be null.
        itemDto.AttachmentId = Id;
    }
}
