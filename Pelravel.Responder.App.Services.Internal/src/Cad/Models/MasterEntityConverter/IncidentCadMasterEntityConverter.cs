/*
 * Writes a dispatch incident into a JSON entity whose field paths come from the incident section
 * of the current spec. Serialize first writes the direct dispatch fields and the primary unit's
 * crew. It then writes calculated fields that depend on the signed-in user and their unit, and
 * last the location and address fields. The base class supplies the empty JSON root, calls
 * Serialize and wraps the result with the incident id as the key.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Product.CadEntities;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.DataModel.Services.Base.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Base.Json;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Newtonsoft.Json.Linq;
using Pelravel.Responder.App.Services.Cad.Models.Unit;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.MasterEntityConverter;

/// <summary>
/// Registers as the converter for the CAD incident master entity, keyed by IncidentId.
/// </summary>
public class IncidentCadMasterEntityConverter(
    IJsonPathUtils jsonPathUtils,
    ISpecService specService,
    ICadService cadService,
    IIdentitySource identitySource)
    : BaseCadMasterEntityConverter<ICadIncident>(
        jsonPathUtils,
        specService,
        MasterEntity.Incident,
        (x) => x.IncidentId)
{
    protected override void Serialize(ICadIncident incident, JObject entityRoot)
    {
        JsonPathUtils.SaveString(entityRoot, IncidentSpec?.Alias, incident.IncidentNumber);
        JsonPathUtils.SaveTimestamp(entityRoot, IncidentSpec?.WhenCreated, incident.Created);
        JsonPathUtils.SaveCode(entityRoot, IncidentSpec?.Dispatch?.AgencyAlias, incident.Agency);
        JsonPathUtils.SaveCode(entityRoot, IncidentSpec?.Dispatch?.Nature?.Nature, incident.Nature?.Nature);
        JsonPathUtils.SaveCode(entityRoot, IncidentSpec?.Dispatch?.Nature?.ModifyingCircumstance, incident.Nature?.ModifyingCircumstance);
        JsonPathUtils.SaveString(entityRoot, IncidentSpec?.Dispatch?.Priority, incident.Priority.Value);
        JsonPathUtils.SaveTimestamp(entityRoot, IncidentSpec?.Dispatch?.WhenFirstUnitArrived, incident.WhenFirstUnitArrived);
        JsonPathUtils.SaveTimestamp(entityRoot, IncidentSpec?.Dispatch?.WhenFirstUnitEnrouted, incident.WhenFirstUnitEnrouted);
        JsonPathUtils.SaveTimestamp(entityRoot, IncidentSpec?.Dispatch?.WhenFirstUnitDispatched, incident.WhenFirstUnitDispatched);
        JsonPathUtils.SaveTimestamp(entityRoot, IncidentSpec?.Dispatch?.WhenFirstUnitAssigned, incident.WhenFirstUnitAssigned);
        JsonPathUtils.SaveString(entityRoot, IncidentSpec?.Dispatch?.PrimaryUnit?.CallSign, incident.AssignedUnits.PrimaryUnit?.CallSign);
        // Writes one personnel code per member of the primary unit's crew, in crew order.
        JsonPathUtils.SaveCodes(entityRoot, IncidentSpec?.Dispatch?.PrimaryUnit?.AssignedPersonnel, incident.AssignedUnits.PrimaryUnit?.Unit?.Personnel.ToNonNull()
            .Select(x => x.PersonnelCode).ToList());
        
        SerializeCalculatedBindings(incident, entityRoot);
        SerializeAddressBinding(incident, entityRoot);
    }

    private void SerializeAddressBinding(ICadIncident incident, JObject entityRoot)
    {
        ICadIncidentLocation? location = incident.Location;
        JsonPathUtils.SaveString(entityRoot, IncidentSpec?.Dispatch?.Location?.Type, location?.Type);
        JsonPathUtils.SaveString(entityRoot, AddressSpec?.FullText, location?.Address?.FullText);
        JsonPathUtils.SaveString(entityRoot, AddressSpec?.City, location?.Address?.City);
        JsonPathUtils.SaveString(entityRoot, AddressSpec?.State, location?.Address?.State);
        JsonPathUtils.SaveString(entityRoot, AddressSpec?.Zip, location?.Address?.Zip);
        JsonPathUtils.SaveReal(entityRoot, AddressSpec?.Latitude, location?.Address?.Location?.Latitude);
        JsonPathUtils.SaveReal(entityRoot, AddressSpec?.Longitude, location?.Address?.Location?.Longitude);
        JsonPathUtils.SaveString(entityRoot, AddressSpec?.CommonPlace, location?.Address?.CommonPlace);
        JsonPathUtils.SaveCode(entityRoot, AddressSpec?.Jurisdiction?.Area, location?.Jurisdiction?.Area);
        JsonPathUtils.SaveCode(entityRoot, AddressSpec?.Jurisdiction?.Sector, location?.Jurisdiction?.Sector);
        JsonPathUtils.SaveCode(entityRoot, AddressSpec?.Jurisdiction?.Beat, location?.Jurisdiction?.Beat);
    }

    private void SerializeCalculatedBindings(ICadIncident incident, JObject entityRoot)
    {
        List<ICadIncidentAssignedUnit> nonNullAssignedUnits =
            incident.AssignedUnits.AssignedUnits.ToNonNullList();
        
        // Flattens the crew codes of every assigned unit in unit order and keeps duplicates: two
        // units with two and one members give three codes.
        JsonPathUtils.SaveCodes(entityRoot, IncidentSpec?.Calculated?.AllPersonnel,
            nonNullAssignedUnits.SelectMany(x => x.Unit.Personnel).Select(x => x.PersonnelCode).ToList());
        
        // The my-unit fields are written only when the service reports a current unit and that
        // unit is assigned to this incident; the first assigned unit with the same UnitId is used.
        string? userUnitId = cadService.CurrentUnit?.UnitId;
        if (userUnitId != null)
        {
            ICadIncidentAssignedUnit? userAssignedUnit =
                nonNullAssignedUnits.FirstOrDefault(x => x.Unit.UnitId == userUnitId);
            if (userAssignedUnit != null)
            {
                JsonPathUtils.SaveString(entityRoot, IncidentSpec?.Calculated?.MyUnit?.CallSign,
                    userAssignedUnit.Unit.CallSign);
                // A partner is chosen only for a crew of exactly two. It is the first member whose
                // code's "uuid" attribute differs from the signed-in user's id. A crew of one or
                // three writes no partner.
                if (userAssignedUnit.Unit.Personnel.Count == 2)
                {
                    ICadUnitPersonnel?
                        partnerPersonnel = userAssignedUnit.Unit.Personnel.FirstOrDefault(x =>
                            x.PersonnelCode.GetAttributeValue("uuid") != identitySource.User.Id);
                    if (partnerPersonnel != null)
                    {
                        JsonPathUtils.SaveCode(entityRoot, IncidentSpec?.Calculated?.MyUnit?.PartnerPersonnel,
                            partnerPersonnel.PersonnelCode);
                    }
                }
            }
        }

        // The close time is taken from WhenUpdated and is written only for a closed incident.
        if (incident.IsClosed)
        {
            JsonPathUtils.SaveTimestamp(entityRoot, IncidentSpec?.Calculated?.WhenClosed, incident.WhenUpdated);
        }
    }
    
    private CadIncidentSpec? IncidentSpec => Spec.Incident;
    /// <summary>
    /// Null whenever the incident spec, its dispatch, location or address section is missing.
    /// </summary>
    private CadAddressSpec? AddressSpec => IncidentSpec?.Dispatch?.Location?.Address;
}
