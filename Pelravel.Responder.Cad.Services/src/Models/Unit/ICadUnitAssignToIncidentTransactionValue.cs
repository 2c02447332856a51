/*
 * Unit transaction value holding an optional FromIncident and ToIncident.
 */
namespace Pelravel.Responder.Cad.Services.Models.Unit;

public interface ICadUnitAssignToIncidentTransactionValue : ICadUnitTransactionValue
{
    Incident.ICadIncident? FromIncident { get; }
    Incident.ICadIncident? ToIncident { get; }
}
