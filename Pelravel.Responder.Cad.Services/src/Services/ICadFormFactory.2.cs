/*
 * Builds the form objects used to edit an incident's details and location, to add or edit involved
 * vehicles and persons, and to enter unit status updates.
 */
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Services
{
    public interface ICadFormFactory
    {
        ICadIncidentDetailsForm CreateEditIncidentDetailForm(ICadIncident incident);
        
        /// <summary>
        /// The vehicle and person parameters default to null, so callers may omit them.
        /// </summary>
        ICadInvolvedVehicleForm CreateVehicleForm(ICadIncident incident, ICadIncidentInvolvedVehicle vehicle = null);
        ICadInvolvedPersonForm CreatePersonForm(ICadIncident incident, ICadIncidentInvolvedPerson person = null);
        
        ICadIncidentAddressForm CreateEditLocationForm(ICadIncident incident);
        /// <summary>
        /// The update info parameter also defaults to null, so the status form can be created
        /// without prior update data.
        /// </summary>
        ICadUnitStatusForm CreateUnitStatusForm(UnitStatusUpdate updateInfo = null);
    }
}
