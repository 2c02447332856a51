/*
 * Pairs a location address with carrier, class of service, Esn, an optional uncertainty radius and
 * confidence level, and the time received.
 */
namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadANIALI
{
    ICadIncidentLocationAddress Address { get; }
    string Carrier { get; }
    int? UncertaintyRadius { get; }
    int? ConfidenceLevel { get; }
    string ClassOfService { get; }
    string Esn { get; }
    DateTimeOffset? WhenReceived { get; }
}
