/*
 * Describes a file attached to a premise hazard, pointing back to its hazard and to an evidence
 * item; only MimeType can be set.
 */
using Pelravel.Responder.Core.Media.Evidence;

namespace Pelravel.Responder.App.Services.Cad.Models.Hazards;

public interface ICadPremiseHazardAttachment
{
    ICadPremiseHazard Hazard { get; }
    string Id { get; }
    string AttachmentName { get; }
    string Comments { get; }
    string DriveId { get; }
    string FileName { get; }
    string MimeType { get; set; }
    IEvidenceItem EvidenceItem { get; }
}
