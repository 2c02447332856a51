/*
 * Produces the mode behaviours for a unit status update form, each deciding from the currently
 * selected status whether its field is Required, Editable or Hidden. Location, destination,
 * odometer and comment become Required only when the selected status calls for them and stay
 * Editable otherwise, including when nothing is selected. Dispositions are Hidden unless the
 * status is a clear status. For a clear status, the mode comes from the agency's configuration and
 * the incident's assigned units.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Extensions;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;
using Pelravel.Responder.App.Services.Internal.Cad.Services;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms
{
    public static class UnitStatusBehaviours
    {
        /// <summary>
        /// Each call returns a new behaviour whose lambda is evaluated against whichever status is
        /// selected; a null status always yields Editable, as in the three factories below.
        /// </summary>
        public static IModeBehaviour LocationModeBehaviour()
        {
            return new StatusDependentModeBehaviour(selectedStatus =>
                                                        {
                                                            if (selectedStatus is not null && selectedStatus.IsLocationRequired())
                                                                return FormMode.Required;

                                                            return FormMode.Optional;
                                                        });
        }

        public static IModeBehaviour DestinationModeBehaviour()
        {
            return new StatusDependentModeBehaviour(selectedStatus =>
                                                        {
                                                            if (selectedStatus is not null && selectedStatus.IsDestinationRequired())
                                                                return FormMode.Required;

                                                            return FormMode.Optional;
                                                        });
        }

        public static IModeBehaviour OdometerModeBehaviour()
        {
            return new StatusDependentModeBehaviour(selectedStatus =>
                                                    {
                                                        if (selectedStatus is not null && selectedStatus.IsOdometerRequired())
                                                            return FormMode.Required;

                                                        return FormMode.Optional;
                                                    });
        }

        public static IModeBehaviour CommentModeBehaviour()
        {
            return new StatusDependentModeBehaviour(selectedStatus =>
                                                        {
                                                            if (selectedStatus is not null && selectedStatus.IsCommentRequired())
                                                                return FormMode.Required;

                                                            return FormMode.Optional;
                                                        });
        }

        /// <summary>
        /// The incident, provisioning and coded value source are captured by the lambda, so unit
        /// counts and the current-unit flag are read each time a status is evaluated, not when the
        /// behaviour is made.
        /// </summary>
        public static IModeBehaviour DispositionsModeBehaviour(ILogger logger,
            IInternalCadCodedValueSource codedValueSource,
            ICadIncident incident,
            ICadProvisioning provisioning)
        {
            return new StatusDependentModeBehaviour(selectedStatus =>
                                                        {
                                                            if (selectedStatus is not null && selectedStatus.IsClearStatusCode(codedValueSource))
                                                                return ConfigDefinedMode(logger, incident, provisioning);

                                                            return FormMode.Hidden;
                                                        });
        }

        /// <summary>
        /// Chooses the disposition mode for a clear status. No incident gives Hidden, and no
        /// configuration for the incident's agency gives Editable; otherwise the agency's
        /// DispositionRequired setting decides.
        /// </summary>
        private static FormMode ConfigDefinedMode(
            ILogger logger,
            ICadIncident incident,
            ICadProvisioning provisioning)
        {
            FormMode mode;
            if (incident is not null)
            {
                string agencyKey = incident.Agency.Id;

                if (provisioning.TryGetAgencyConfiguration(agencyKey, out var agencyConfig))
                {
                    int numUnitsOnIncident = incident.AssignedUnits.AssignedUnits.Count;
                    // A missing primary unit counts as not current.
                    bool isCurrentUnit = incident.AssignedUnits.PrimaryUnit?.IsUnitCurrent() ?? false;

                    logger.LogInformation("Trusted agency config found. Agency key {AgencyKey}, disposition required: {DispositionRequired}, assigned unit count: {AssignedUnitCount}, is unit current: {IsUnitCurrent}",
                        agencyKey,
                        agencyConfig.DispositionRequired,
                        numUnitsOnIncident,
                        isCurrentUnit);

                    // Always requires a disposition only when exactly one unit is assigned: with 1
                    // unit the mode is Required, with 0 or 3 it is Editable. OnlyCurrentUnit
                    // depends on the primary unit alone, and any value not listed falls back to
                    // Editable.
                    mode = agencyConfig.DispositionRequired switch
                               {
                                   Core.GatewayClients.Generated.Cad.TrustedAgencyConfigurationDispositionRequired.Never => FormMode.Optional,
                                   Core.GatewayClients.Generated.Cad.TrustedAgencyConfigurationDispositionRequired.Always => numUnitsOnIncident == 1 ? FormMode.Required : FormMode.Optional,
                                   Core.GatewayClients.Generated.Cad.TrustedAgencyConfigurationDispositionRequired.AnyUnits => FormMode.Required,
                                   Core.GatewayClients.Generated.Cad.TrustedAgencyConfigurationDispositionRequired.OnlyCurrentUnit => isCurrentUnit ? FormMode.Required : FormMode.Optional,
                                   _ => FormMode.Optional,
                               };
                }
                else
                {
                    logger.LogWarning("Trusted agency config not found for agency {AgencyKey}", agencyKey);
                    mode = FormMode.Optional;
                }
            }
            else
            {
                // Hidden here differs from the missing-config case, which stays Editable.
                logger.LogInformation("Unit is not assigned to an incident");
                mode = FormMode.Hidden;
            }

            // Every path logs the chosen mode before returning it.
            logger.LogInformation("Disposition mode: {mode}", mode);
            return mode;
        }
    }
}
