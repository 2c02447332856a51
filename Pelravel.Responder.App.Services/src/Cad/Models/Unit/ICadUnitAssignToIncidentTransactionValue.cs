/*
 * Unit transaction value for moving a unit from one incident to another.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitAssignToIncidentTransactionValue : ICadUnitTransactionValue
{
    ICadIncident FromIncident { get; }
    ICadIncident ToIncident { get; }
}
