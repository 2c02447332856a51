using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Models.MasterEntityConverter;

/// <summary>
/// Converts a <see cref="ICadIncidentInvolvedVehicle"/> to a CAD master entity using spec-based save instructions.
/// </summary>
public class VehicleCadMasterEntityConverter : BaseCadMasterEntityConverter<ICadIncidentInvolvedVehicle>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="VehicleCadMasterEntityConverter"/> class.
    /// </summary>
    /// <param name="jsonPathUtils">Json path utilities.</param>
    /// <param name="specService">The spec service used to get property save types.</param>
    public VehicleCadMasterEntityConverter(IJsonPathUtils jsonPathUtils, ISpecService specService) :
        base(jsonPathUtils, specService, MasterEntity.Vehicle)
    {
    }

    /// <inheritdoc cref="BaseCadMasterEntityConverter{T}"/>
    protected override void Serialize(ICadIncidentInvolvedVehicle vehicle, CadMasterEntitySaver saver)
    {
        saver.Save("licensePlate", vehicle.LicensePlate);
        saver.Save("licenseStateKey", vehicle.LicenseState);
        saver.Save("licenseTypeKey", vehicle.LicenseType);
        saver.Save("licenseExpiration", vehicle.LicenseExpirationDate);
        saver.Save("vin", vehicle.Vin);
    }
}
