/*
 * Flattens an incident's involved person into a JSON record laid out by the configured person
 * spec. The base converter gets the person entity type and the person's Key as the identity
 * selector, and it calls Serialize with the target JObject. Serialize writes the scalar fields at
 * spec paths. SerializeAddress builds one object per address from the nested location spec, then
 * stores all of them as one array at the spec's locations path.
 */
using System;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Newtonsoft.Json.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;

public class PersonCadMasterEntityConverter(
    IJsonPathUtils jsonPathUtils,
    ISpecService specService
) : BaseCadMasterEntityConverter<ICadIncidentInvolvedPerson>(jsonPathUtils, specService, MasterEntity.Person, x => x.Key)
{
    /// <summary>
    /// Every path comes from PersonSpec through null-propagation, so a missing spec or field path
    /// reaches JsonPathUtils as null. The helper matches the kind of value: string, code, real or
    /// date.
    /// </summary>
    protected override void Serialize(ICadIncidentInvolvedPerson person, JObject entityRoot)
    {
        JsonPathUtils.SaveString(entityRoot, PersonSpec?.LastName, person.LastName);
        JsonPathUtils.SaveString(entityRoot, PersonSpec?.MiddleName, person.MiddleName);
        JsonPathUtils.SaveString(entityRoot, PersonSpec?.FirstName, person.FirstName);
        JsonPathUtils.SaveString(entityRoot, PersonSpec?.Suffix, person.Suffix);

        SerializeAddress(person, entityRoot);

        JsonPathUtils.SaveDate(entityRoot, PersonSpec?.DateOfBirth, person.DateOfBirth);
        JsonPathUtils.SaveCode(entityRoot, PersonSpec?.Gender, person.Gender);
        JsonPathUtils.SaveReal(entityRoot, PersonSpec?.Height, person.Height);
        JsonPathUtils.SaveReal(entityRoot, PersonSpec?.Weight, person.Weight);
        JsonPathUtils.SaveCode(entityRoot, PersonSpec?.Build, person.Build);
        JsonPathUtils.SaveCode(entityRoot, PersonSpec?.HairColor, person.HairColor);
        JsonPathUtils.SaveCode(entityRoot, PersonSpec?.EyeColor, person.EyeColor);
        JsonPathUtils.SaveString(entityRoot, PersonSpec?.DriverLicenseNumber, person.DriverLicenseNumber);
        // The spec field is DriverLicenseState, but the value written is DriverLicenseStateCode.
        JsonPathUtils.SaveCode(entityRoot, PersonSpec?.DriverLicenseState, person.DriverLicenseStateCode);
        JsonPathUtils.SaveCode(entityRoot, PersonSpec?.Race, person.Race);
        JsonPathUtils.SaveString(entityRoot, PersonSpec?.CallbackNumber, person.Phone);
    }

    /// <summary>
    /// person.Address is enumerated directly, so it must be non-null. An empty sequence still
    /// produces an empty JArray, which is passed to SaveJToken.
    /// </summary>
    private void SerializeAddress(ICadIncidentInvolvedPerson person, JObject entityRoot)
    {
        var allAddresses = new JArray();
        
        foreach (var address in person.Address)
        {
            // Location paths are relative to this per-address object, not to entityRoot, so the
            // same LocationSpec template serves every entry.
            var locationRoot = new JObject();
            
            JsonPathUtils.SaveString(locationRoot, LocationSpec?.Type, address.Type);
            JsonPathUtils.SaveString(locationRoot, LocationSpec?.Address?.FullText, address.Address?.FullText);
            JsonPathUtils.SaveString(locationRoot, LocationSpec?.Address?.City, address.Address?.City);
            JsonPathUtils.SaveString(locationRoot, LocationSpec?.Address?.State, address.Address?.State);
            JsonPathUtils.SaveString(locationRoot, LocationSpec?.Address?.Zip, address.Address?.Zip);
            JsonPathUtils.SaveString(locationRoot, LocationSpec?.Address?.CommonPlace, address.Address?.CommonPlace);
            // The jurisdiction paths sit under the spec's Address node, but the values come from
            // address.Jurisdiction, a sibling of address.Address.
            JsonPathUtils.SaveCode(locationRoot, LocationSpec?.Address?.Jurisdiction?.Area, address.Jurisdiction?.Area);
            JsonPathUtils.SaveCode(locationRoot, LocationSpec?.Address?.Jurisdiction?.Beat, address.Jurisdiction?.Beat);
            JsonPathUtils.SaveCode(locationRoot, LocationSpec?.Address?.Jurisdiction?.Sector, address.Jurisdiction?.Sector);
            // Coordinates are read through Address.Location, and a null at any level becomes a
            // null value.
            JsonPathUtils.SaveReal(locationRoot, LocationSpec?.Address?.Latitude, address.Address?.Location?.Latitude);
            JsonPathUtils.SaveReal(locationRoot, LocationSpec?.Address?.Longitude, address.Address?.Location?.Longitude);

            allAddresses.Add(locationRoot);
        }

        JsonPathUtils.SaveJToken(entityRoot, PersonSpec?.Locations?.Path, allAddresses);
    }

    CadPersonSpec? PersonSpec => Spec.Person;
    
    /// <summary>
    /// Template for one entry of the locations array; it is null when any link in the chain is
    /// absent.
    /// </summary>
    CadLocationSpec? LocationSpec => PersonSpec?.Locations?.Location;
}
