/*
 * Flattens an incident's involved vehicle into a JSON record laid out by the configured vehicle
 * spec, with the vehicle's Key as the identity for the base converter. Serialize writes each field
 * at its spec path. When Spec.Vehicle is null, every path passed is null.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;

public class VehicleCadMasterEntityConverter(
    IJsonPathUtils jsonPathUtils,
    ISpecService specService
) : BaseCadMasterEntityConverter<ICadIncidentInvolvedVehicle>(jsonPathUtils, specService, MasterEntity.Vehicle, x => x.Key)
{
    protected override void Serialize(ICadIncidentInvolvedVehicle vehicle, JObject entityRoot)
    {
        JsonPathUtils.SaveString(entityRoot, VehicleSpec?.LicensePlate, vehicle.LicensePlate);
        JsonPathUtils.SaveString(entityRoot, VehicleSpec?.LicenseState, vehicle.LicenseState);
        JsonPathUtils.SaveCode(entityRoot, VehicleSpec?.LicenseType, vehicle.LicenseType);
        // The license expiration goes through SaveYearMonth rather than the SaveDate used for a
        // person's birth date.
        JsonPathUtils.SaveYearMonth(entityRoot, VehicleSpec?.LicenseExpirationDate, vehicle.LicenseExpirationDate);
        JsonPathUtils.SaveString(entityRoot, VehicleSpec?.Vin, vehicle.Vin);
        // Year is saved as an integer, while Make, Model, Style and the colors are saved as codes.
        JsonPathUtils.SaveInteger(entityRoot, VehicleSpec?.Year, vehicle.Year);
        JsonPathUtils.SaveCode(entityRoot, VehicleSpec?.Make, vehicle.Make);
        JsonPathUtils.SaveCode(entityRoot, VehicleSpec?.Model, vehicle.Model);
        JsonPathUtils.SaveCode(entityRoot, VehicleSpec?.Style, vehicle.Style);
        JsonPathUtils.SaveCode(entityRoot, VehicleSpec?.PrimaryColor, vehicle.PrimaryColor);
        JsonPathUtils.SaveCode(entityRoot, VehicleSpec?.SecondaryColor, vehicle.SecondaryColor);
        // Owner is written as a plain string, not as a code.
        JsonPathUtils.SaveString(entityRoot, VehicleSpec?.Owner, vehicle.Owner);
    }

    CadVehicleSpec? VehicleSpec => Spec.Vehicle;
}
