/*
 * Builds the request for creating a new incident from the form's fields, then fills in values the
 * form does not hold. ToDto takes the base class's partial request and updates each dispatch. Each
 * dispatch gets the matched IRF key, the incident source, the initial unit status display text,
 * the signed-in unit as its only assigned unit and the user's agency. Each involved vehicle gets a
 * new key, a default role when it has none, and its license state text. Loading from a request is
 * not supported; vehicle data instead flows in and out through the child field named by the
 * vehicle object binding.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Cad.Services.Models.Forms;
using Pelravel.Responder.Cad.Services.Properties;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Common;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public class CadIncidentCreateForm :
    BaseIncidentEditForm<CreateIncidentRequest>,
    ICadIncidentCreateForm
{
    public CadIncidentCreateForm(
        ILogger<CadIncidentCreateForm> logger,
        ICadFormContextInternal formContext,
        IFormIRFBehaviourInternal formIrfBehaviour,
        IIdentifiableSpec identifier,
        IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = null
    ) : base(
        logger,
        formContext,
        formIrfBehaviour,
        identifier,
        children,
        behaviours
    ) { }

    /// <summary>
    /// Dispatches is walked directly, while Vehicles is null-checked, so a request without a
    /// vehicle list simply skips vehicle population.
    /// </summary>
    public override CreateIncidentRequest ToDto()
    {
        var dto = ToPartialCreateRequest();

        dto.Dispatches.ForEach(PopulateDispatch);

        dto.Vehicles?.ForEach(PopulateInvolvedVehicle);

        return dto;
    }

    private void PopulateDispatch(
        DispatchRequest dispatch
    )
    {
        // The session is read once per dispatch and supplies both the assigned unit handle and the
        // agency key.
        var currentSession = FormContext.CadCurrentSession.Session;

        dispatch.IncidentType = new IncidentType
        {
            IrfKey = FormIrfBehaviour.MatchingIRF.ExternalId,
        };

        dispatch.IncidentSourceKey = FormIrfBehaviour.GetIncidentInitiate()?.IncidentSourceKey;
        dispatch.Preempt = PreemptFlag.No;
        // The start time is stamped at the moment ToDto runs, in local time with its offset, not
        // taken from any field.
        dispatch.WhenIncidentStarted = DateTimeOffset.Now;
        var initialUnitStatusKey = FormIrfBehaviour.GetIncidentInitiate().InitialUnitStatusKey;
        // The configured initial status key is resolved through the coded value source, and its
        // display text is sent as the alias.
        dispatch.InitialUnitStatusAlias = FormContext.CadCodedValueSource.GetUnitStatus(initialUnitStatusKey).DisplayValue;
        // Whatever units the form produced are replaced by a one-element list holding only the
        // current unit.
        dispatch.AssignedUnits = new List<UnitHandle>
        {
            currentSession.CurrentUnit.Handle
        };
        dispatch.AgencyKey = currentSession.CadUserAgencyKey;
    }

    private void PopulateInvolvedVehicle(
        InvolvedVehicle involvedVehicle
    )
    {
        // A new GUID is generated on every call, so calling ToDto twice gives the same vehicle two
        // different keys.
        involvedVehicle.Key = Guid.NewGuid().ToString();

        // Both a missing list and an empty list fall back to the provisioned default vehicle role
        // key.
        if (involvedVehicle.RoleKeys is null or [])
        {
            involvedVehicle.RoleKeys = new List<string>()
            {
                FormIrfBehaviour.Provisioning.Defaults.Vehicle.DefaultRoleKey
            };
        }

        PopulateVehicle(involvedVehicle.Vehicle);
    }

    private void PopulateVehicle(
        Vehicle vehicle
    )
    {
        var licenseStateKey = vehicle.LicenseStateKey;
        // The display text is only looked up when a key is present; otherwise LicenseState is left
        // as the form set it.
        if (licenseStateKey is not null)
        {
            vehicle.LicenseState = FormContext.CadCodedValueSource.GetVehicleLicenseState(licenseStateKey).DisplayValue;
        }
    }

    public override void LoadFromDto(
        CreateIncidentRequest dto
    )
    {
        throw new NotSupportedException();
    }


    public void LoadVehicleData(
        IEntityData data
    )
    {
        // Only the first child with the vehicle object name is used, and if it is not an entity
        // sink the data is dropped without error.
        if (Children.FirstOrDefault(x => x.Name == InternalBindings.Utils.VehicleObjectName) is
            IEntitySink vehicleEntitySink)
        {
            vehicleEntitySink.SetEntityData(data);
        }
    }

    public IEntityData? GetEntityDataForPostCreationSearch()
    {
        if (Children.FirstOrDefault(x =>
                x.Name == InternalBindings.Utils.VehicleObjectName) is ICompositeField vehicle)
        {
            // The run-search flag is a boolean child found by resource name; an unset value counts
            // as false, so no search data is returned.
            if (vehicle.Children.FirstOrDefault(x => x.Name == Resources.CAD_RunSearch) is IBooleanField runSearchField
                && runSearchField.Value.GetValueOrDefault())
            {
                // A vehicle composite that is not an entity source yields null here, the same as
                // when the search is off.
                return (vehicle as IEntitySource)?.GetEntityData();
            }
        }

        return null;
    }
}
