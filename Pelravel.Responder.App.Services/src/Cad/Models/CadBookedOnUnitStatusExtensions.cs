/*
 * Builds a unit status from a dispatch Unit and the given monitor areas.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Models;

public static class CadBookedOnUnitStatusExtensions
{
	public static CadBookedOnUnitStatus? ToBookedOnUnitStatus(this Pelravel.Responder.Core.GatewayClients.Generated.Cad.Unit unit, ICollection<string?> monitorAreas)
	{
		// A null unit gives null instead of throwing.
		if (unit is null)
		{
			return null;
		}

		// Missing incident, fleet or jurisdiction sub-objects give null fields through ?.; RoleId
		// is never set here, and the monitor-area collection is stored by reference.
		return new CadBookedOnUnitStatus
		{
			Key = unit.Key,
			UnitNumber = unit.CallSign,
			AssignedIncidentKey = unit.AssignedIncident?.Key,
			VehicleId = unit.FleetAssignment?.Key,
			CoverageAreaId = unit.JurisdictionalAssignment?.AreaKeys,
			Sector = unit.JurisdictionalAssignment?.SectorKeys,
			Beat = unit.JurisdictionalAssignment?.BeatKeys,
			MonitorAreas = monitorAreas
		};
	}
}
