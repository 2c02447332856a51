/*
 * Turns the incident-creation form into a CreateIncidentRequest and supports a vehicle lookup
 * before and after the form is created. ToDto takes the request that the base class builds from
 * the field values. It then fills every dispatch with data from the current CAD session and the
 * matching IRF, and every involved vehicle with a key, roles and a license state name.
 * LoadVehicleData and GetEntityDataForPostCreationSearch both work on the child field named
 * "vehicle": the first pushes entity data into it, and the second reads it back only when its
 * run-search answer is true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using Pelravel.Responder.App.Services.Cad.Models.Forms;
using Pelravel.Responder.App.Services.Cad.Properties;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms;

public class CadIncidentCreateForm : BaseIncidentEditForm<CreateIncidentRequest>, ICadIncidentCreateForm
{
    public CadIncidentCreateForm(ILogger<CadIncidentCreateForm> logger, ICadFormContextInternal formContext,
        IFormIRFBehaviourInternal formIrfBehaviour,
        IIdentifiableSpec identifier, IReadOnlyCollection<IInternalField> children,
        IFormBehaviours? behaviours = null)
        : base(logger, formContext, formIrfBehaviour, identifier, children, behaviours)
    {
    }

    public override CreateIncidentRequest ToDto()
    {
        // The base class maps the field values onto the request through the binding paths, so only
        // the values no field supplies are added below.
        var partialCreateRequest = ToPartialCreateRequest();

        // Dispatches is dereferenced directly, while Vehicles may be null and is skipped in that
        // case.
        partialCreateRequest.Dispatches.ForEach(PopulateDispatch);
        partialCreateRequest.Vehicles?.ForEach(PopulateInvolvedVehicle);

        return partialCreateRequest;
    }

    private void PopulateDispatch(DispatchRequest dispatch)
    {
        var cadSession = FormContext.CadCurrentSession.Session;
        var incidentInitiate = FormIrfBehaviour.GetIncidentInitiate();
        // Each dispatch gets its own IncidentType object, holding only the IRF key. When no IRF
        // matches, the key is null.
        dispatch.IncidentType = new IncidentType()
        {
            IrfKey = FormIrfBehaviour.MatchingIRF?.ExternalId
        };
        dispatch.IncidentSourceKey = incidentInitiate?.IncidentSourceKey;
        dispatch.Preempt = PreemptFlag.No;
        // The start time is taken when ToDto runs, not when the form was opened, so each call
        // gives a new time.
        dispatch.WhenIncidentStarted = DateTimeOffset.Now;
        // The status is looked up only when the initiate data has a key. Otherwise, or when the
        // lookup finds nothing, the alias is null.
        dispatch.InitialUnitStatusAlias =
            incidentInitiate?.InitialUnitStatusKey != null
                ? FormContext.CadCodedValueSource.GetUnitStatus(incidentInitiate.InitialUnitStatusKey)?.DisplayValue
                : null;
        // The dispatch is assigned to exactly one unit, the one in the current session.
        dispatch.AssignedUnits = [cadSession.CurrentUnit?.Handle!];
        dispatch.AgencyKey = cadSession.CadUserAgencyKey;
    }

    private void PopulateInvolvedVehicle(InvolvedVehicle involvedVehicle)
    {
        // A new GUID is made on every call, so converting the same form twice gives the vehicles
        // different keys.
        involvedVehicle.Key = Guid.NewGuid().ToString();
        // Both a null list and an empty list count as "no roles", and either one is replaced by
        // the provisioned default role.
        if (involvedVehicle.RoleKeys == null || involvedVehicle.RoleKeys.Count == 0)
        {
            involvedVehicle.RoleKeys = [FormIrfBehaviour.Provisioning.Defaults.Vehicle.DefaultRoleKey];
        }
        PopulateVehicle(involvedVehicle.Vehicle);
    }

    private void PopulateVehicle(Vehicle vehicle)
    {
        var stateKey = vehicle.LicenseStateKey;
        // With no state key, LicenseState keeps whatever value it already had.
        if (stateKey != null)
        {
            vehicle.LicenseState = FormContext.CadCodedValueSource.GetVehicleLicenseState(stateKey).DisplayValue;
        }
    }

    /// <summary>
    /// The create form can only be read out. Loading it from a request always throws.
    /// </summary>
    public override void LoadFromDto(CreateIncidentRequest dto) =>
        throw new NotSupportedException();

    public void LoadVehicleData(IEntityData data)
    {
        // If no child is named "vehicle", or that child cannot take entity data, the data is
        // dropped without error.
        if (Children.FirstOrDefault(x => x.Name == "vehicle") is IEntitySink entitySink)
        {
            entitySink.SetEntityData(data);
        }
    }
    
    /// <summary>
    /// After the form has been created, we need to determine if we should do a vehicle search based on the vehicle data that was loaded in, and then the user answering
    /// the resulting `Run Search` question.
    /// </summary>
    /// <returns>null if no search, if searchData Is null, or not true. Otherwise, it returns the search parameters.</returns>
    public IEntityData? GetEntityDataForPostCreationSearch()
    {
        if (Children.FirstOrDefault(x => x.Name == "vehicle")
                is not ICompositeField vehicleCompositeField)
        {
            return null;
        }
        
        // The vehicle field's children are searched by the localized run-search name, so the field
        // names and the resource text must match. A question that is missing, unanswered or false
        // all give null.
        if (vehicleCompositeField.Children.FirstOrDefault(x => x.Name == Resources.CAD_RunSearch)
                is not IBooleanField { Value: true })
        {
            return null;
        }

        if (vehicleCompositeField is not IEntitySource entitySource)
        {
            return null;
        }
        
        return entitySource.GetEntityData();
    }
}
