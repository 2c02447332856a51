/*
 * How an incident relates to the current unit: assigned, stacked, assigned to another unit, or
 * other.
 */
namespace Pelravel.Responder.Cad.Services.Models.Incident
{
    public enum CadIncidentRelationship
    {
        AssignedToCurrentUnit,
        StackedForCurrentUnit,
        AssignedToOtherUnit,
        Other
    }
}
