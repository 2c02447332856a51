/*
 * A note item that points to an evidence item. Its id, evidence id, evidence type, content type
 * and sync summary are all read from that evidence item, not stored here. It asks to be serialized
 * only when the evidence has a start time, and its DTO carries only the evidence item's Id as the
 * attachment id.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using MediaNoteItemDto = Pelravel.Responder.Core.GatewayClients.Generated.Notes.MediaNoteItem;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note;

public class MediaNoteItem : BaseNoteItem, IMediaNoteItem
{
    private readonly IEvidenceItem _evidenceItem;

    public MediaNoteItem(INoteInternal parent, IEvidenceItem evidenceItem) : base(parent)
    {
        _evidenceItem = evidenceItem;
    }

    public string EvidenceId => EvidenceItem.EvidenceId;

    public IEvidenceItem EvidenceItem => _evidenceItem;

    public EvidenceType EvidenceType => _evidenceItem.EvidenceType;

    public string ContentType => EvidenceItem.ContentType;

    public string Id => EvidenceItem.Id;

    public override NoteItemType Type => NoteItemType.Media;

    public ISyncStatusSummary SyncStatusSummary => EvidenceItem.SyncSummary;

    public override bool ShouldSerialize()
    {
        // The check uses the parent note's shared lock.
        lock (Lock)
        {
            // Evidence that has not started is left out of serialization.
            return _evidenceItem.StartTime != null;
        }
    }

    public override MediaNoteItemDto ToDto()
    {
        var dto = new MediaNoteItemDto();
        Populate(dto);
        return dto;
    }

    private void Populate(MediaNoteItemDto itemDto)
    {
        // No other DTO fields are set, so they keep their default values.
        itemDto.AttachmentId = Id;
    }
}
