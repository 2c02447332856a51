/*
 * Converts between evidence items and the note gateway's media attachment DTOs. ToAttachmentDto
 * chooses the attachment type. Imported items, and items of type Max, become file attachments that
 * carry the source, original file name and import time. Other items become audio, video or photo
 * attachments according to their type, and the common fields are copied last.
 * UpdateFromAttachmentDto works in the other direction, writing the evidence id, start time, end
 * time and content type back into the item, plus the import properties for file attachments.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.Records.Services.Internal.Util;

public static class EvidenceItemExtensions
{
    public static MediaAttachment? ToAttachmentDto(this IEvidenceItem evidenceItem)
    {
        // An item with no start time produces no attachment at all.
        if (evidenceItem.StartTime == null) return null;

        MediaAttachment? attachment = null;

        // An imported audio, video or photo item also becomes a FileAttachment here, and the ??=
        // assignments below keep it. For example, an imported Audio item stays a FileAttachment
        // and only gets an EndTime if that type is a DurationMediaAttachment.
        if (evidenceItem.IsImported || evidenceItem.EvidenceType == EvidenceType.Max)
        {
            // An imported or Max item that lacks either its source or its import time returns
            // null.
            if (evidenceItem.Source == null || evidenceItem.ImportTime == null) return null;

            attachment = new FileAttachment
            {
                Source = evidenceItem.Source.Value.ConvertToNoteDto(),
                OriginalFileName = evidenceItem.OriginalFileName,
                ImportTime = evidenceItem.ImportTime.Value,
            };
        }

        switch (evidenceItem.EvidenceType)
        {
            case EvidenceType.None:
                // None, and any value outside the listed cases, throws
                // ArgumentOutOfRangeException.
                throw new ArgumentOutOfRangeException();

            case EvidenceType.Audio:
                attachment ??= new AudioAttachment();
                AddDurationProperties();
                break;

            case EvidenceType.Video:
                attachment ??= new VideoAttachment();
                AddDurationProperties();
                break;

            case EvidenceType.Photo:
                attachment ??= new PhotoAttachment();
                break;

            case EvidenceType.Max:
                // Covered above
                break;

            default:
                throw new ArgumentOutOfRangeException();
        }

        attachment.StartTime = evidenceItem.StartTime.Value;
        attachment.AttachmentId = evidenceItem.Id;
        attachment.EvidenceId = evidenceItem.EvidenceId;
        attachment.ContentType = evidenceItem.ContentType;

        return attachment;

        // EndTime is copied only when the chosen attachment is a DurationMediaAttachment.
        void AddDurationProperties()
        {
            if (attachment is DurationMediaAttachment durationAttachment)
            {
                durationAttachment.EndTime = evidenceItem.EndTime;
            }
        }
    }

    public static void UpdateFromAttachmentDto(this IEvidenceItem item, MediaAttachment dto)
    {
        // EndTime is passed as null when the DTO is not a DurationMediaAttachment.
        item.UpdateFromDto(dto.EvidenceId, dto.StartTime, (dto as DurationMediaAttachment)?.EndTime, dto.ContentType);

        if (dto is FileAttachment fileAttachment)
        {
            item.SetImportProperties(
                fileAttachment.OriginalFileName,
                fileAttachment.ImportTime,
                fileAttachment.Source.ConvertFromNoteDto());
        }
    }
}
