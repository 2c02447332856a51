/*
 * Wraps a premise hazard attachment DTO as a read-only model, copying only its attachment name at
 * construction.
 */
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Hazards
{
    public class CadPremiseHazardAttachment : ICadPremiseHazardAttachment
    {
        public CadPremiseHazardAttachment(V2PremiseHazardAttachment dto)
        {
            AttachmentName = dto.AttachmentName;
        }

        public string AttachmentName { get; }
    }
}
