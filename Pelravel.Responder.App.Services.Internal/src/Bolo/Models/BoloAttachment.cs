/*
 * Fixed snapshot of one server attachment, linked to its owning subject and to the evidence item
 * that holds the file. Every value is set once in the constructor, and nothing here changes
 * afterwards.
 */
using Pelravel.Responder.App.Services.Bolo.Models;
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using BoloAttachmentDto = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.BoloAttachment;

namespace Pelravel.Responder.App.Services.Internal.Bolo.Models;

public class BoloAttachment : IBoloAttachment
{
    public BoloAttachment(IBoloSubject subject, BoloAttachmentDto dto, IEvidenceItem evidenceItem)
    {
        Subject = subject;
        Id =  dto.Id;
        EvidenceItem =  evidenceItem;
        DriveId =  dto.DriveId;
        EvidenceId =  dto.EvidenceId;
        FileName  = dto.FileName;
        MimeType =  dto.MimeType;
        // Width and Height stay null when the DTO carries no Display block.
        Width =  dto.Display?.Width;
        Height =  dto.Display?.Height;
    }

    public IBoloSubject Subject { get; }
    public string Id { get; }
    public string DriveId { get; }
    public string EvidenceId { get; }
    public string FileName { get; }
    public string MimeType { get; }
    public int? Width { get; }
    public int? Height { get; }
    public IEvidenceItem EvidenceItem { get; }
}
