/*
 * Converts an incident-involved vehicle into Vehicle master-entity data, saving the plate, license
 * state, type, expiration and Vin.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;

public class VehicleCadMasterEntityConverter : BaseCadMasterEntityConverter<ICadIncidentInvolvedVehicle>
{
    public VehicleCadMasterEntityConverter(IJsonPathUtils jsonPathUtils, ISpecService specService) : base(jsonPathUtils, specService, MasterEntity.Vehicle)
    {
    }

    protected override void Serialize(ICadIncidentInvolvedVehicle vehicle, CadMasterEntitySaver saver)
    {
        // Each name must match a property name in the Vehicle entity spec for its value to be
        // written; names that do not match are ignored without error.
        saver.Save("licensePlate", vehicle.LicensePlate);
        saver.Save("licenseStateKey", vehicle.LicenseState);
        saver.Save("licenseTypeKey", vehicle.LicenseType);
        saver.Save("licenseExpiration", vehicle.LicenseExpirationDate);
        saver.Save("vin", vehicle.Vin);
    }
}
