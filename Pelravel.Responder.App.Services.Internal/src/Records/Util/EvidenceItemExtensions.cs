/*
 * Converts captured evidence items into note attachment DTOs, and applies attachment DTOs back
 * onto evidence items. Imported items become a FileAttachment carrying the source, original file
 * name and import time. Other items become a photo, audio or video attachment by evidence type,
 * and audio and video also get an end time. The shared fields (start time, id, evidence id,
 * content type) are set last on whichever attachment was chosen. The result is null for an item
 * without a start time, or for an imported item that lacks a source or an import time.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.Services.Internal.Records.Util;

public static class EvidenceItemExtensions
{
    public static MediaAttachment? ToAttachmentDto(this IEvidenceItem evidenceItem)
    {
        // A start time is required because the end of the method reads StartTime.Value
        // unconditionally.
        if (evidenceItem.StartTime is null)
        {
            return null;
        }

        MediaAttachment? attachment = null;
        // Sets the end time only when the chosen attachment is a duration attachment. It reads the
        // captured attachment variable, so it must run after that variable is assigned.
        void AddDurationProperties()
        {
            if (attachment is DurationMediaAttachment duration)
            {
                duration.EndTime = evidenceItem.EndTime;
            }
        }

        // This branch runs before the switch so that each ??= below keeps the FileAttachment
        // rather than replacing it; for example, an imported photo stays a FileAttachment.
        if (evidenceItem.IsImported || evidenceItem.EvidenceType is EvidenceType.File or EvidenceType.Pdf)
        {
            if (evidenceItem.Source is { } source && evidenceItem.ImportTime is { } importTime)
            {
                attachment = new FileAttachment
                {
                    Source = source.ConvertToNoteDto(),
                    OriginalFileName = evidenceItem.OriginalFileName,
                    ImportTime = importTime
                };
            }
            else
            {
                return null;
            }
        }

        switch (evidenceItem.EvidenceType)
        {
            case EvidenceType.Photo:
                attachment ??= new PhotoAttachment();
                break;
            case EvidenceType.Audio:
                attachment ??= new AudioAttachment();
                AddDurationProperties();
                break;
            case EvidenceType.Video:
                attachment ??= new VideoAttachment();
                AddDurationProperties();
                break;
            // Imported audio and video only reach this point with a FileAttachment already set,
            // because the branch above returns null otherwise.
            case EvidenceType.File:
            case EvidenceType.Pdf:
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        attachment.StartTime = evidenceItem.StartTime.Value;
        attachment.AttachmentId = evidenceItem.Id;
        attachment.EvidenceId = evidenceItem.EvidenceKey?.EvidenceId;
        attachment.ContentType = evidenceItem.ContentType;

        return attachment;
    }

    public static void UpdateFromAttachmentDto(this IEvidenceItem item, MediaAttachment dto)
    {
        // The evidence key is rebuilt from the evidence id alone, with no report number; a null id
        // leaves the key null.
        var key = dto.EvidenceId is not null
            ? EvidenceKey.FromEvidence(dto.EvidenceId, reportNumber: null)
            : null;

        item.UpdateFromDto(key, dto.StartTime, (dto as DurationMediaAttachment)?.EndTime, dto.ContentType);

        // Only file attachments carry import properties, so only they update the item's import
        // data.
        if (dto is FileAttachment importedAttachment)
        {
            item.SetImportProperties(
                importedAttachment.OriginalFileName,
                importedAttachment.ImportTime,
                importedAttachment.Source.ConvertFromNoteDto());
        }
    }
}
