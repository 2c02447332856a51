/*
 * Hazard type entry with a code and description, optional inner and outer proximity distances, a
 * display order and an active flag.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Hazards;

public interface ICadPremiseHazardType
{
    string Code { get; }
    string Description { get; }
    double? InnerProximityDistance { get; }
    double? OuterProximityDistance { get; }
    int? DisplayOrder { get; }
    bool? IsActive { get; }
}
