/*
 * A hazard attachment, exposed only by its optional name.
 */
namespace Pelravel.Responder.Cad.Services.Models.Hazards;

public interface ICadPremiseHazardAttachment
{
    string? AttachmentName { get; }
}
