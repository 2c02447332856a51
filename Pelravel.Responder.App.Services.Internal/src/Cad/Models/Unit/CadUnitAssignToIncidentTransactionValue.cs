/*
 * Records a unit's move between incidents, so that views waiting on the assignment can show the
 * new current assignment.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Unit;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Unit;

// This a "Transaction Value" that is added when the Unit is assigned to an incident so that views waiting for the where the unit was assigned will know to show current assignment information.
public class CadUnitAssignToIncidentTransactionValue : ICadUnitAssignToIncidentTransactionValue
{
    public CadUnitAssignToIncidentTransactionValue(ICadUnit cadUnit, ICadIncident incident)
    {
        Unit = cadUnit;
        // Read when the object is constructed, so it names the incident being left only if built
        // before the new assignment applies; it is null when the unit has no assignment.
        FromIncident = cadUnit.AssignedIncidents?.AssignedIncident?.Incident;
        ToIncident = incident;
    }

    public ICadUnit Unit { get; }

    public ICadIncident FromIncident { get; }
    public ICadIncident ToIncident { get; }
}
