/*
 * Incident priority as display text plus an integer order for sorting.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentPriority
{
    int Order { get; }
    string Value { get; }
}
