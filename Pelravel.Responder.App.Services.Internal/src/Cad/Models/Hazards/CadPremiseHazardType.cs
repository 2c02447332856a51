/*
 * Holds an immutable snapshot of one hazard type's code, description, inner and outer proximity
 * distances, display order and active flag. All six values are copied from the streaming DTO once,
 * in the constructor. The nullable properties stay null when the DTO has no value.
 */
using Pelravel.Responder.App.Services.Cad.Models.Hazards;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Hazards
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
