/*
 * Converts gateway note DTOs into model text and media note items bound to a note. One path
 * resolves each media item through the DTO's attachment list, creating or refreshing the evidence
 * item and requesting its thumbnail. The other path just looks up existing evidence by attachment
 * id. Any other item subtype throws ArgumentException.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Util;
using Pelravel.Responder.Core.GatewayClients.Generated.Notes;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public static class NoteItemHelper
{
    public static IEnumerable<BaseNoteItem> CreateNoteItems(
        this Core.GatewayClients.Generated.Notes.Note noteDto,
        INoteInternal note,
        IEvidenceService evidenceService,
        ILogger logger)
    {
        // Attachments are indexed by id; repeated ids make ToDictionary throw.
        var attachments =
            noteDto.Attachments?.ToDictionary(x => x.AttachmentId)
            ?? new Dictionary<string, MediaAttachment>();
        // Select is deferred, so items and evidence lookups are built each time the result is
        // enumerated; a null Items list returns null.
        return noteDto.Items?.Select(x =>
            x.CreateNoteItem(note, attachments, evidenceService, logger));
    }

    /// <summary>
    /// A media item whose attachment is missing from the dictionary comes back as null.
    /// </summary>
    public static BaseNoteItem CreateNoteItem(
        this NoteItem dto,
        INoteInternal note,
        IDictionary<string, MediaAttachment> dtoAttachments,
        IEvidenceService evidenceService,
        ILogger logger)
    {
        switch (dto)
        {
            case Core.GatewayClients.Generated.Notes.TextNoteItem text:
                return text.ToTextItem(note);
            case Core.GatewayClients.Generated.Notes.MediaNoteItem media:
                return media.ToMediaNoteItem(note, dtoAttachments, evidenceService, logger);
        }

        throw new ArgumentException("Unsupported NoteItemType", nameof(dto));
    }

    /// <summary>
    /// Resolves media only through GetItemById and does not refresh the evidence item from any DTO.
    /// </summary>
    public static BaseNoteItem CreateNoteItem(
        this NoteItem dto, INoteInternal note, IEvidenceService evidenceService, ILogger logger)
    {
        switch (dto)
        {
            case Core.GatewayClients.Generated.Notes.TextNoteItem text:
                return text.ToTextItem(note);
            case Core.GatewayClients.Generated.Notes.MediaNoteItem media:
                return media.ToMediaNoteItem(note, evidenceService);
        }

        throw new ArgumentException("Unsupported NoteItemType", nameof(dto));
    }

    public static TextNoteItem ToTextItem(
        this Core.GatewayClients.Generated.Notes.TextNoteItem textDto,
        INoteInternal note
    )
    {
        return new TextNoteItem(note, textDto);
    }

    /// <summary>
    /// The content type picks the evidence type, and an existing evidence item for the id is reused
    /// and refreshed. An unknown attachment id is logged and gives null instead of an item.
    /// </summary>
    public static MediaNoteItem? ToMediaNoteItem(
        this Core.GatewayClients.Generated.Notes.MediaNoteItem mediaDto,
        INoteInternal note,
        IDictionary<string, MediaAttachment> dtoAttachments,
        IEvidenceService evidenceService,
        ILogger logger)
    {
        if (dtoAttachments.TryGetValue(mediaDto.AttachmentId, out var mediaAttachment))
        {
            var evidenceType = EvidenceTypeUtils.GetEvidenceTypeForContentType(mediaAttachment.ContentType);
            var evidenceItem = evidenceService.GetOrCreateItem(
                mediaDto.AttachmentId, evidenceType);
            evidenceItem.UpdateFromAttachmentDto(mediaAttachment);
            evidenceItem.RequestRepresentationIfSupported(
                EvidenceRepresentation.Thumbnail, DownloadPriority.UserRequested);
            return new MediaNoteItem(note, evidenceItem);
        }
        
        logger.LogWarning("Could not find attachment {attachmentId}", mediaDto.AttachmentId);
        return null;
    }
    
    /// <summary>
    /// Unlike the overload above, it neither creates evidence nor requests a thumbnail.
    /// </summary>
    public static MediaNoteItem ToMediaNoteItem(
        this Core.GatewayClients.Generated.Notes.MediaNoteItem mediaDto,
        INoteInternal note,
        IEvidenceService evidenceService)
    {
        var item = evidenceService.GetItemById(mediaDto.AttachmentId);
        return new MediaNoteItem(note, item);
    }
}
