/*
 * Builds the CAD edit forms for an incident's details, location, involved vehicles and people, and
 * for a unit status update.
 */
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Cad.Services;

public interface ICadFormFactory
{
    ICadIncidentDetailsForm CreateEditIncidentDetailForm(ICadIncident incident);

    /// <summary>
    /// The vehicle and person arguments default to null, so one method serves calls with or without
    /// an existing entry.
    /// </summary>
    ICadInvolvedVehicleForm CreateVehicleForm(ICadIncident incident, ICadIncidentInvolvedVehicle vehicle = null);
    ICadInvolvedPersonForm CreatePersonForm(ICadIncident incident, ICadIncidentInvolvedPerson person = null);
    ICadIncidentAddressForm CreateEditLocationForm(ICadIncident incident);
    /// <summary>
    /// updateInfo also defaults to null, so a status form can be created without an update to start
    /// from.
    /// </summary>
    ICadUnitStatusForm CreateUnitStatusForm(UnitStatusUpdate updateInfo = null);
}
