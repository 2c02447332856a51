/*
 * Hazard type definition: code, description, inner and outer proximity distances, display order
 * and active flag, all nullable.
 */
namespace Pelravel.Responder.Cad.Services.Models.Hazards;

public interface ICadPremiseHazardType
{
    string? Code { get; }
    string? Description { get; }
    double? InnerProximityDistance { get; }
    double? OuterProximityDistance { get; }
    int? DisplayOrder { get; }
    bool? IsActive { get; }
}
