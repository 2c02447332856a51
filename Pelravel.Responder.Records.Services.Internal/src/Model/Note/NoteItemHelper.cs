/*
 * Turns generated gateway note items into model note items. Text items simply wrap their DTO,
 * while media items are tied to an evidence item keyed by the attachment id. Media has two paths:
 * one takes the note's attachment DTOs, gets or creates the evidence item and refreshes it from
 * the attachment, and the other only looks up an existing evidence item by id. Any other item
 * subtype raises ArgumentException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Records.Services.Model.Note.Items;
using Pelravel.Responder.Records.Services.Internal.Util;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public static class NoteItemHelper
    {
        public static IEnumerable<BaseNoteItem> CreateNoteItems(
            this Core.GatewayClients.Generated.Notes.Note noteDto, INoteInternal note, IEvidenceService evidenceService,
            ILogger logger)
        {
            // Keyed by AttachmentId, so two attachments with the same id make ToDictionary throw.
            var attachments = noteDto.Attachments.ToDictionary(x => x.AttachmentId);
            // Returns null rather than an empty sequence when Items is null. Select is lazy, so
            // evidence items are fetched and updated each time the result is enumerated. A media
            // item with no matching attachment comes out as a null entry.
            return noteDto.Items?.Select(x => x.CreateNoteItem(note, attachments, evidenceService, logger));
        }

        /// <summary>
        /// This overload receives the note's attachment DTOs, so media items can create or refresh
        /// their evidence items.
        /// </summary>
        public static BaseNoteItem CreateNoteItem(this Core.GatewayClients.Generated.Notes.NoteItem dto,
                                                  INoteInternal note,
                                                  IDictionary<string, MediaAttachment> dtoAttachments,
                                                  IEvidenceService evidenceService,
                                                  ILogger logger)
        {
            if (dto is Core.GatewayClients.Generated.Notes.TextNoteItem textDto)
            {
                return textDto.ToTextItem(note);
            }

            if (dto is Core.GatewayClients.Generated.Notes.MediaNoteItem mediaDto)
            {
                return mediaDto.ToMediaNoteItem(note, dtoAttachments, evidenceService, logger);
            }

            // Reached for any NoteItem subtype other than text or media.
            throw new ArgumentException("Unsupported NoteItemType", nameof(dto));
        }

        /// <summary>
        /// Unlike the overload above, this one has no attachment DTOs. It resolves media through
        /// GetItemById and leaves the evidence item as the service holds it.
        /// </summary>
        public static BaseNoteItem CreateNoteItem(
            this Core.GatewayClients.Generated.Notes.NoteItem dto, INoteInternal note, IEvidenceService evidenceService,
            ILogger logger)
        {
            if (dto is Core.GatewayClients.Generated.Notes.TextNoteItem textDto)
            {
                return textDto.ToTextItem(note);
            }

            if (dto is Core.GatewayClients.Generated.Notes.MediaNoteItem mediaDto)
            {
                return mediaDto.ToMediaNoteItem(note, evidenceService);
            }

            throw new ArgumentException("Unsupported NoteItemType", nameof(dto));
        }

        public static TextNoteItem ToTextItem(this Core.GatewayClients.Generated.Notes.TextNoteItem textDto, INoteInternal note)
        {
            return new TextNoteItem(note, textDto);
        }

        public static MediaNoteItem ToMediaNoteItem(
            this Core.GatewayClients.Generated.Notes.MediaNoteItem mediaDto, INoteInternal note,
            IDictionary<string, MediaAttachment> dtoAttachments,
            IEvidenceService evidenceService, ILogger logger)
        {
            // The attachment must appear in the note's own attachment list. The media item carries
            // only its id.
            if (dtoAttachments.TryGetValue(mediaDto.AttachmentId, out var attachment))
            {
                // The evidence type is derived from the attachment's content type and passed to
                // GetOrCreateItem. The item is then refreshed from the attachment DTO before being
                // wrapped.
                var evidenceType = EvidenceTypeUtils.GetEvidenceTypeForContentType(attachment.ContentType);
                var evidenceItem = evidenceService.GetOrCreateItem(mediaDto.AttachmentId, evidenceType);
                evidenceItem.UpdateFromAttachmentDto(attachment);
                return new MediaNoteItem(note, evidenceItem);
            }

            // A missing attachment is logged and yields null instead of throwing.
            logger.LogWarning("Could not find attachment {attachmentId}", mediaDto.AttachmentId);
            return null;
        }

        public static MediaNoteItem ToMediaNoteItem(this Core.GatewayClients.Generated.Notes.MediaNoteItem mediaDto, INoteInternal note,
                                                    IEvidenceService evidenceService)
        {
            // No evidence type or attachment data is available on this path, so the item is looked
            // up by attachment id only.
            var evidenceItem = evidenceService.GetItemById(mediaDto.AttachmentId);
            return new MediaNoteItem(note, evidenceItem);
        }
    }
}
