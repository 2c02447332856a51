/*
 * Turns a new-incident form into a CreateIncidentRequest. The base form first builds a partial
 * request from the field values. Each dispatch is then stamped with defaults from the matched IRF,
 * the current session's unit and agency, and coded-value lookups. Each involved vehicle gets a
 * fresh key, a default role when none was chosen, and a license state display name. The form only
 * produces requests and refuses to load one, while two helpers reach the child field named
 * "vehicle" to push entity data in or read it back for a search after creation.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Models.Session;
using Pelravel.Responder.Cad.Services.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class CadIncidentCreateForm(
    ILogger<CadIncidentCreateForm> logger,
    ICadFormContextInternal formContext,
    IFormIRFBehaviourInternal formIrfBehaviour,
    IIdentifiableSpec identifier,
    IReadOnlyCollection<IInternalField> children,
    IFormBehaviours? behaviours = null)
    : BaseIncidentEditForm<CreateIncidentRequest>(logger, formContext, formIrfBehaviour, identifier, children, behaviours),
        ICadIncidentCreateForm
{
    public override CreateIncidentRequest ToDto()
    {
        // Dispatches is iterated with no null check, so the partial request must always carry a
        // dispatch list; Vehicles may be null and is then skipped.
        CreateIncidentRequest request = ToPartialCreateRequest();
        request.Dispatches.ForEach(PopulateDispatch);
        request.Vehicles?.ForEach(PopulateInvolvedVehicle);

        return request;
    }

    private void PopulateDispatch(DispatchRequest dispatch)
    {
        ICadSession cadSession = FormContext.CadCurrentSession.Session;
        // The IRF key always comes from the matched IRF, replacing any incident type object the
        // partial request held for this dispatch.
        dispatch.IncidentType = new IncidentType {IrfKey = FormIrfBehaviour.MatchingIRF.ExternalId,};
        dispatch.IncidentSourceKey = FormIrfBehaviour.GetIncidentInitiate()?.IncidentSourceKey;
        dispatch.Preempt = PreemptFlag.Leave;
        // The start time is taken when ToDto runs, as local time with its offset, so two ToDto
        // calls give two different timestamps.
        dispatch.WhenIncidentStarted = DateTimeOffset.Now;
        var statusKey = FormIrfBehaviour.GetIncidentInitiate()?.InitialUnitStatusKey;
        // The initial unit status key from the IRF's initiate settings is turned into its display
        // value, and that text, not the key, is sent as the alias.
        if (statusKey != null)
        {
            dispatch.InitialUnitStatusAlias = FormContext.CadCodedValueSource.GetUnitStatus(statusKey).DisplayValue;
        }
        // Replaces any units coming from the form with exactly one, the session's current unit.
        dispatch.AssignedUnits = new List<UnitHandle> { cadSession.CurrentUnit.Handle };
        dispatch.AgencyKey = cadSession.CadUserAgencyKey;
    }

    private void PopulateInvolvedVehicle(InvolvedVehicle involvedVehicle)
    {
        // A new GUID on every call, so calling ToDto twice gives the same vehicle two different
        // keys.
        involvedVehicle.Key = Guid.NewGuid().ToString();
        // A null list and an empty list both get the single provisioned default role; a role list
        // the user chose is kept as is.
        if (involvedVehicle.RoleKeys == null || involvedVehicle.RoleKeys?.Count == 0)
        {
            involvedVehicle.RoleKeys = new List<string>() { FormIrfBehaviour.Provisioning.Defaults.Vehicle.DefaultRoleKey };
        }
        PopulateVehicle(involvedVehicle.Vehicle);
    }

    private void PopulateVehicle(Vehicle vehicle)
    {
        var vehicleLicenseStateKey = vehicle.LicenseStateKey;
        // With no license state key, LicenseState is left as it was.
        if (vehicleLicenseStateKey != null)
        {
            vehicle.LicenseState = FormContext.CadCodedValueSource.GetVehicleLicenseState(vehicleLicenseStateKey).DisplayValue;
        }
    }

    public override void LoadFromDto(CreateIncidentRequest dto)
    {
        // This form builds new requests only, so it cannot be filled from an existing one.
        throw new NotSupportedException();
    }


    public void LoadVehicleData(IEntityData data)
    {
        // Only the first child named "vehicle" that can accept entity data is used; if there is
        // none, the data is dropped without error.
        if (Children.FirstOrDefault(x => x.Name == "vehicle"
                                         && x is IEntitySink)
                is IEntitySink sink)
        {
            sink.SetEntityData(data);
        }
    }

    public IEntityData? GetEntityDataForPostCreationSearch()
    {
        var vehicle = Children.FirstOrDefault(x => x.Name == "vehicle" && x is ICompositeField) as ICompositeField;
        var runSearch = vehicle?.Children.FirstOrDefault(x => x.Name == Resources.CAD_RunSearch) as IBooleanField;
        // Data is returned only when the vehicle group has a run-search checkbox set to true; a
        // missing group or checkbox, an unset or false value, or a group that cannot supply entity
        // data all give null.
        if (runSearch?.Value == true)
        {
            return (vehicle as IEntitySource)?.GetEntityData();
        }
        return null;
    }
}
