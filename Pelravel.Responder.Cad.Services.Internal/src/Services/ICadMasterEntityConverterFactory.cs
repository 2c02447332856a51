/*
 * Supplies an ICadMasterEntityConverter for an involved person or vehicle, with the overload
 * chosen by the argument's type.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Services;

public interface ICadMasterEntityConverterFactory
{
    public ICadMasterEntityConverter GetConverter(ICadIncidentInvolvedPerson person);

    public ICadMasterEntityConverter GetConverter(ICadIncidentInvolvedVehicle vehicle);
}
