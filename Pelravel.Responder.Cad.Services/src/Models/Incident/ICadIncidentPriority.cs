/*
 * Incident priority as a text Value plus an integer Order.
 */
namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentPriority
{
    int Order { get; }
    string Value { get; }
}
