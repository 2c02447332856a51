/*
 * Builds the mode behaviours for the unit status form's fields. Each one is a
 * StatusDependentModeBehaviour that wraps a function from the selected status to a FormMode.
 * Location, destination, odometer and comment are Required only when a non-null status says it
 * needs them. They are Optional otherwise, including when no status is selected. Dispositions stay
 * Disabled unless the status is a clear status, and then ConfigDefinedMode decides using the
 * incident and the agency's trusted configuration in provisioning.
 */
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Cad.Services.Extensions;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Modes;
using Pelravel.Responder.Cad.Services.Internal.Services;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Services;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms;

public static class UnitStatusBehaviours
{
    public static IModeBehaviour LocationModeBehaviour()
    {
        return new StatusDependentModeBehaviour(
            selectedStatus =>
                selectedStatus != null && selectedStatus.IsLocationRequired() ? FormMode.Required : FormMode.Optional
        );
    }

    public static IModeBehaviour DestinationModeBehaviour()
    {
        return new StatusDependentModeBehaviour(
            selectedStatus => selectedStatus != null && selectedStatus.IsDestinationRequired()
                ? FormMode.Required
                : FormMode.Optional);
    }

    public static IModeBehaviour OdometerModeBehaviour()
    {
        return new StatusDependentModeBehaviour(
            selectedStatus =>
                selectedStatus != null && selectedStatus.IsOdometerRequired() ? FormMode.Required : FormMode.Optional
        );
    }

    public static IModeBehaviour CommentModeBehaviour()
    {
        return new StatusDependentModeBehaviour(
            selectedStatus => selectedStatus != null && selectedStatus.IsCommentRequired()
                ? FormMode.Required
                : FormMode.Optional);
    }

    /// <summary>
    /// The lambda captures the incident and provisioning passed in here, so the mode is worked out
    /// against these references rather than any incident that becomes current later. The
    /// coded-value source is what decides whether a status code counts as a clear status.
    /// </summary>
    public static IModeBehaviour DispositionsModeBehaviour(IInternalCadCodedValueSource codedValueSource,
        ICadIncident? incident, ICadProvisioning provisioning)
    {
        return new StatusDependentModeBehaviour(selectedStatus =>
            selectedStatus != null && selectedStatus.IsClearStatusCode(codedValueSource)
                ? ConfigDefinedMode(incident, provisioning)
                : FormMode.Disabled
        );
    }

    /// <summary>
    ///     Based on config.
    /// </summary>
    private static FormMode ConfigDefinedMode(ICadIncident? incident, ICadProvisioning provisioning)
    {
        FormMode nextMode;
        // With no incident the result is Disabled, the same mode a non-clear status gets. An
        // incident whose agency key has no trusted configuration gets Optional.
        if (incident != null)
        {
            var agencyKey = incident.Area.GetAgencyKey();

            // Worked cases for the switch: WhenSelfAssigned with exactly one assigned unit gives
            // Required, and with two gives Optional. WhenSelectedPrimary gives Required only when
            // IsUnitCurrent holds for the primary unit. Any other enum value falls through to
            // Optional.
            if (provisioning.TrustedAgencyConfigurations.TryGetValue(agencyKey, out var agencyConfig))
                nextMode = agencyConfig.DispositionRequired switch
                {
                    TrustedAgencyConfigurationDispositionRequired.Never => FormMode.Optional,
                    TrustedAgencyConfigurationDispositionRequired.WhenSelfAssigned =>
                        incident.AssignedUnits.AssignedUnits.Count == 1
                            ? FormMode.Required
                            : FormMode.Optional,
                    TrustedAgencyConfigurationDispositionRequired.Always =>
                        FormMode.Required,
                    TrustedAgencyConfigurationDispositionRequired.WhenSelectedPrimary =>
                        incident.AssignedUnits.PrimaryUnit.IsUnitCurrent()
                            ? FormMode.Required
                            : FormMode.Optional,
                    _ => FormMode.Optional
                };
            else
                nextMode = FormMode.Optional;
        }
        else
        {
            nextMode = FormMode.Disabled;
        }

        return nextMode;
    }
}
