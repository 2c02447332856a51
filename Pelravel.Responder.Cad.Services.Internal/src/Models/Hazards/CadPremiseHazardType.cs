/*
 * Read-only copy of a premise hazard type DTO, taking its code, description, inner and outer
 * proximity distances, display order and active flag once at construction. The nullable values
 * stay null wherever the DTO leaves them unset.
 */
using Pelravel.Responder.Cad.Services.Models.Hazards;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Hazards
{
    public class CadPremiseHazardType : ICadPremiseHazardType
    {
        public CadPremiseHazardType(V2PremiseHazardType dto)
        {
            Code = dto.Code;
            Description = dto.Description;
            InnerProximityDistance = dto.InnerProximityDistance;
            OuterProximityDistance = dto.OuterProximityDistance;
            DisplayOrder = dto.DisplayOrder;
            IsActive = dto.IsActive;
        }

        public string Code { get; }

        public string Description { get; }

        public double? InnerProximityDistance { get; }

        public double? OuterProximityDistance { get; }

        public int? DisplayOrder { get; }

        public bool? IsActive { get; }
    }
}
