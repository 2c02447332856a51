/*
 * Record tied to an incident address, holding carrier, uncertainty radius, confidence level, class
 * of service, Esn and when it was received; every member but Address is optional.
 */
using System;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadANIALI
{
    ICadIncidentLocationAddress Address { get; }
    string? Carrier { get; }
    int? UncertaintyRadius { get; }
    int? ConfidenceLevel { get; }
    string? ClassOfService { get; }
    string? Esn { get; }
    DateTimeOffset? WhenReceived { get; }
}
