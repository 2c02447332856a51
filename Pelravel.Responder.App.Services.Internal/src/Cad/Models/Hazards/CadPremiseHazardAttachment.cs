/*
 * Snapshot of a hazard attachment record, paired with the owning hazard and the evidence item that
 * was created or reused for it.
 */
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Hazards;

public class CadPremiseHazardAttachment : ICadPremiseHazardAttachment
{
    public CadPremiseHazardAttachment(CadPremiseHazard hazard, V2PremiseHazardAttachment dto, IEvidenceItem evidenceItem)
    {
        // Lets consumers reach the hazard from an attachment without a lookup.
        Hazard = hazard;
        EvidenceItem = evidenceItem;
        Id = dto.Id;
        AttachmentName = dto.AttachmentName;
        Comments = dto.Comments;
        DriveId = dto.DriveId;
        FileName = dto.FileName;
        MimeType = dto.MimeType;
    }

    public ICadPremiseHazard Hazard { get; }
    public string Id { get; }
    public string AttachmentName { get; }
    public string Comments { get; }
    public string DriveId { get; }
    public string FileName { get; }
    /// <summary>
    /// MimeType is the only value that can change after construction; the others are fixed from the
    /// record.
    /// </summary>
    public string MimeType { get; set; }
    public IEvidenceItem EvidenceItem { get; }
}
