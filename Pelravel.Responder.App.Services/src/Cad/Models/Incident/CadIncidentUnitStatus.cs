/*
 * Marks whether a unit on an incident is assigned now or only historically.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public enum CadIncidentUnitStatus
{
    Assigned,
    Historic
}
