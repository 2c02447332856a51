/*
 * Records a unit's move to another incident: the unit, the incident it holds when this value is
 * built, and the target incident.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit;

public class CadUnitAssignToIncidentTransactionValue : ICadUnitAssignToIncidentTransactionValue
{
    public CadUnitAssignToIncidentTransactionValue(ICadUnit cadUnit, ICadIncident incident)
    {
        Unit = cadUnit;
        // This is read once here, so later assignment changes don't alter it; it is null when the
        // unit has no assigned incident.
        FromIncident = cadUnit.AssignedIncidents?.AssignedIncident?.Incident;
        ToIncident = incident;
    }
    
    public ICadUnit Unit { get; }
    
    public ICadIncident FromIncident { get; }
    
    public ICadIncident ToIncident { get; }
}
