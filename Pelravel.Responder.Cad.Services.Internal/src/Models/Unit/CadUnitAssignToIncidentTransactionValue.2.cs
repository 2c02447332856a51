/*
 * Records one reassignment of a unit to an incident: the unit, the incident it was assigned to
 * when the value was created, and the target incident, all fixed at construction.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Unit;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Unit
{
    /// <inheritdoc cref="Pelravel.Responder.Cad.Services.Models.Unit.ICadUnitAssignToIncidentTransactionValue" />
    public class CadUnitAssignToIncidentTransactionValue : ICadUnitAssignToIncidentTransactionValue
    {
        /// <inheritdoc />
        public CadUnitAssignToIncidentTransactionValue(ICadUnit cadUnit, ICadIncident incident)
        {
            Unit = cadUnit;
            // Read once here, so later assignment changes don't alter it; null when the unit has
            // no assigned incident.
            FromIncident = cadUnit.AssignedIncidents?.AssignedIncident?.Incident;
            ToIncident = incident;
        }

        /// <inheritdoc />
        public ICadUnit Unit { get; }

        /// <inheritdoc />
        public ICadIncident FromIncident { get; }

        /// <inheritdoc />
        public ICadIncident ToIncident { get; }
    }
}
