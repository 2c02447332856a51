/*
 * Identifies an incident, with an optional dispatch id alongside the incident id.
 */
namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentKey
{
    string IncidentId { get; }
    string? DispatchId { get; }
}
