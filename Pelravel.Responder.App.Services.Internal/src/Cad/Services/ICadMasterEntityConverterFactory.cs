/*
 * Returns a master-entity converter for an involved person, an involved vehicle or an incident.
 * Overload resolution on the argument's static type picks which method runs.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;

namespace Pelravel.Responder.App.Services.Internal.Cad.Services;

public interface ICadMasterEntityConverterFactory
{
    ICadMasterEntityConverter GetConverter(ICadIncidentInvolvedPerson person);

    ICadMasterEntityConverter GetConverter(ICadIncidentInvolvedVehicle vehicle);

    ICadMasterEntityConverter GetConverter(ICadIncident incident);
}
