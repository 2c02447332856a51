/*
 * Identifies a dispatch incident by a required incident id and an optional dispatch id;
 * IContainIncidentKey marks types that carry such a key.
 */
namespace Pelravel.Responder.Core.DataModel.Services.Cad;

public interface IContainIncidentKey
{
    ICadIncidentKey IncidentKey { get; }
}

public interface ICadIncidentKey
{
    /// <summary>
    /// The primary cad identifier of the incident, often referenced as "incident number" in CAD systems.
    /// </summary>
    public string IncidentId { get; }

    /// <summary>
    /// The secondary cad identifier of the incident.
    /// </summary>
    public string? DispatchId { get; }
}
