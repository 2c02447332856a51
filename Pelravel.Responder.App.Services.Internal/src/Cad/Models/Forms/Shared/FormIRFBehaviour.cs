/*
 * Tracks the IRF that matches the chosen incident type and modifying circumstance, and whether the
 * vehicle section and the simple type choice appear. Construction fixes the agency and the
 * candidate IRFs for either creating or editing an incident. Initialize must supply the three
 * fields before Activate, because it hooks the type and circumstance fields to RefreshIRF.
 * RefreshIRF picks the first candidate whose keys equal both field values. It raises
 * MatchingIRFChanged only when that match changes.
 */
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.ValueSource;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;

public class FormIRFBehaviour : IFormIRFBehaviourInternal
{
    private readonly ICadFormContextInternal _cadFormContext;
    public event InternalUpdateEvent<IFormUpdateContext>? MatchingIRFChanged;

    public static FormIRFBehaviour CreateIncidentBehaviour(ICadFormContextInternal cadFormContext)
    {
        return new FormIRFBehaviour(cadFormContext);
    }

    public static FormIRFBehaviour CreateEditIncidentBehaviour(ICadFormContextInternal cadFormContext, ICadIncident incident)
    {
        return new FormIRFBehaviour(cadFormContext, incident);
    }

    /// <summary>
    /// The factories choose the mode: no incident means creation, and an incident means editing.
    /// </summary>
    private FormIRFBehaviour(ICadFormContextInternal cadFormContext, ICadIncident? incident = null)
    {
        _cadFormContext = cadFormContext;
        Provisioning = cadFormContext.ProvisioningService.Provisioning;

        if (incident is null)
        {
            // A new incident uses the unit's agency and the IRFs provisioning marks as creatable.
            AgencyKey = Provisioning.UnitAgencyKey;
            ValidIRFs = Provisioning.CreateableIRFs;
        }
        else
        {
            AgencyKey = incident.Agency.Id;
            // Editing uses the incident's own agency, so the candidates are every IRF listing that
            // agency, even ones the unit could not create.
            ValidIRFs = Provisioning.AllIRFs
                .Where(x => x.AgencyKeys.Contains(AgencyKey))
                .ToList();
        }

        // Computed once here, so later changes to provisioning defaults or the role table are not
        // reflected.
        HasValidVehicleRoleDefault = CalculateHasValidVehicleRoleDefault();
    }

    public string? AgencyKey { get; }
    public ICadProvisioning Provisioning { get; }
    public IReadOnlyList<IRFV2> ValidIRFs { get; }
    public IInternalChoiceField? SimpleIncidentTypeField { get; private set; }
    public IInternalChoiceField? IncidentTypeField { get; private set; }
    public IInternalChoiceField? ModifyingCircumstancesField { get; private set; }
    public IRFV2? MatchingIRF { get; private set; }
    public bool HasValidVehicleRoleDefault { get; }
    /// <summary>
    /// False when no simple type is selected or provisioning has no initiate for it.
    /// </summary>
    public bool ShowVehicleSection => GetIncidentInitiate()?.IncludeVehicle ?? false;
    /// <summary>
    /// The choice is offered only when more than one initiate exists. With a single initiate there
    /// is nothing to pick.
    /// </summary>
    public bool ShowSimpleIncidentTypeChoice => Provisioning.IncidentInitiates.Count > 1;

    public IncidentInitiate? GetIncidentInitiate()
    {
        var initiateKey = SimpleIncidentTypeField?.Value?.Id;

        // The selected simple type's Id is the initiate key, and no selection yields null without
        // a lookup.
        return initiateKey is null ? null : Provisioning.GetIncidentInitiate(initiateKey);
    }

    public void Initialize(IInternalChoiceField simpleIncidentType, IInternalChoiceField incidentTypeField, IInternalChoiceField modifyingCircumstancesField)
    {
        SimpleIncidentTypeField = simpleIncidentType;
        IncidentTypeField = incidentTypeField;
        ModifyingCircumstancesField = modifyingCircumstancesField;

        IncidentTypeField.InternalValueChanged += IncidentTypeFieldOnValueChanged;
        ModifyingCircumstancesField.InternalValueChanged += ModifyingCircumstancesFieldOnValueChanged;
    }

    public void Activate(IFormUpdateContext context)
    {
        RefreshIRF(context);
    }

    private void ModifyingCircumstancesFieldOnValueChanged(IFormUpdateContext context)
    {
        RefreshIRF(context);
    }

    private void IncidentTypeFieldOnValueChanged(IFormUpdateContext context)
    {
        RefreshIRF(context);
    }

    private void RefreshIRF(IFormUpdateContext context)
    {
        // Equals compares the Ids, so an empty circumstance matches an IRF whose
        // ModifyingCircumstanceKey is null. For example, type X with no circumstance matches an
        // IRF for X that has no circumstance key. Candidate order decides between duplicate key
        // pairs.
        var matchingIRF = ValidIRFs.FirstOrDefault(x =>
            Equals(IncidentTypeField?.Value?.Id, x.IncidentTypeKey) &&
            Equals(ModifyingCircumstancesField?.Value?.Id, x.ModifyingCircumstanceKey));

        // Skipping unchanged matches keeps listeners from reacting when an edit leaves the same
        // IRF selected.
        if (!Equals(matchingIRF, MatchingIRF))
        {
            MatchingIRF = matchingIRF;
            MatchingIRFChanged?.Invoke(context);
        }
    }
    
    private bool CalculateHasValidVehicleRoleDefault()
    {
        // Any missing link in the chain, or a blank key, means there is no usable default.
        var vehicleRoleDefault = Provisioning?.Defaults?.Vehicle?.DefaultRoleKey;

        if (string.IsNullOrWhiteSpace(vehicleRoleDefault))
        {
            return false;
        }

        var vehicleRoles = _cadFormContext.CadCodedValueSource.GetVehicleRolesCodeTable();

        // The default counts only if the vehicle roles table has a code whose "id" equals the key.
        return vehicleRoles?.GetCode("id", vehicleRoleDefault) is not null;
    }
}
