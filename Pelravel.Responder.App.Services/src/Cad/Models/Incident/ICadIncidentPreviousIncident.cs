/*
 * A related earlier incident with its dispositions and a direct-hit flag; Incident may be null.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentPreviousIncident
{
    string EntityId { get; }
    IReadOnlyCollection<ICadIncidentDisposition> Dispositions { get; }
    ICadIncident? Incident { get; }
    bool IsDirectHit { get; }
    string IncidentNumber { get; }
}
