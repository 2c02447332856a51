/*
 * Finds the IRFV2 entry whose incident type key and modifying circumstance key match the current
 * values of two choice fields, and raises MatchingIRFChanged whenever that match changes. The two
 * factory methods differ only in which agency and candidate entries are used: a new incident uses
 * the unit's agency and only entries marked CreateOnMobile, while editing uses the incident's
 * agency and every entry listing it. Initialize must receive the fields before Activate runs the
 * first match, because Initialize subscribes to their value changes. It also decides once, at
 * construction, whether the provisioned default vehicle role exists in the vehicle roles code
 * table.
 */
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using System;
using System.Linq;
using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Cad.Services.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared
{
    public class FormIRFBehaviour
        : IFormIRFBehaviourInternal
    {
        private readonly ICadFormContextInternal _cadFormContext;

        public event InternalUpdateEvent<IFormUpdateContext> MatchingIRFChanged;

        public static FormIRFBehaviour CreateIncidentBehaviour(ICadFormContextInternal cadFormContext)
        {
            return new FormIRFBehaviour(cadFormContext);
        }

        public static FormIRFBehaviour CreateEditIncidentBehaviour(ICadFormContextInternal cadFormContext, ICadIncident incident)
        {
            return new FormIRFBehaviour(cadFormContext, incident);
        }

        private FormIRFBehaviour(ICadFormContextInternal cadFormContext, ICadIncident incident = null)
        {
            _cadFormContext = cadFormContext;
            Provisioning = cadFormContext.ProvisioningService.Provisioning;

            // A null incident means a new incident; entries where CreateOnMobile is not true are
            // left out of the candidates.
            if (incident == null)
            {
                AgencyKey = Provisioning.UnitAgencyKey;
                ValidIRFs = Provisioning.CurrentAgencyIRFs.Where(x => x.CreateOnMobile == true).ToList();
            }
            else
            {
                AgencyKey = incident.Agency.Id;
                ValidIRFs = Provisioning.AllIRFs.Where(x=>x.AgencyKeys.Contains(AgencyKey)).ToList();
            }

            // Must run after _cadFormContext is assigned, since the check reads the vehicle roles
            // code table through it.
            HasValidVehicleRoleDefault = CalculateHasValidVehicleRoleDefault();
        }

        public string AgencyKey { get; }
        public ICadProvisioning Provisioning { get; }
        public List<IRFV2> ValidIRFs { get; }
        public IInternalChoiceField SimpleIncidentTypeField { get; private set; }
        public IInternalChoiceField IncidentTypeField { get; private set; }
        public IInternalChoiceField ModifyingCircumstancesField { get; private set; }

        public IRFV2 MatchingIRF
        {
            get;
            private set;
        }

        public bool HasValidVehicleRoleDefault { get; }
        /// <summary>
        /// False while no simple incident type is selected, because GetIncidentInitiate then
        /// returns null.
        /// </summary>
        public bool ShowVehicleSection => GetIncidentInitiate()?.IncludeVehicle ?? false;
        /// <summary>
        /// The choice is only worth offering when at least two initiates are provisioned.
        /// </summary>
        public bool ShowSimpleIncidentTypeChoice => Provisioning.IncidentInitiates.Count > 1;

        public IncidentInitiate GetIncidentInitiate()
        {
            var selectedKey = SimpleIncidentTypeField?.Value?.Id;

            if (selectedKey != null)
                return Provisioning.IncidentInitiates[selectedKey];

            return null;
        }

        public void Initialize(IInternalChoiceField simpleIncidentType, IInternalChoiceField incidentTypeField, IInternalChoiceField modifyingCircumstancesField)
        {
            SimpleIncidentTypeField = simpleIncidentType;
            IncidentTypeField = incidentTypeField;
            ModifyingCircumstancesField = modifyingCircumstancesField;

            // Both fields are dereferenced here, so neither may be null; the simple incident type
            // field may be null.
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
            // The static Equals treats two nulls as equal, so an empty field matches entries whose
            // key is null. With incident type "A" and no circumstance, the first entry with
            // IncidentTypeKey "A" and a null ModifyingCircumstanceKey wins; later duplicates are
            // never chosen.
            var matchingIrf = ValidIRFs.FirstOrDefault(x =>
                Equals(IncidentTypeField?.Value?.Id, x.IncidentTypeKey)
                && Equals(ModifyingCircumstancesField?.Value?.Id, x.ModifyingCircumstanceKey));

            // Listeners are notified only when the match differs from the stored one, so repeated
            // edits that keep the same entry raise nothing.
            if (!Equals(matchingIrf, MatchingIRF))
            {
                MatchingIRF = matchingIrf;
                MatchingIRFChanged?.Invoke(context);
            }
        }

        private bool CalculateHasValidVehicleRoleDefault()
        {
            var vehicleRoleKey = Provisioning?.Defaults?.Vehicle?.DefaultRoleKey;

            // A blank default key, a missing code table or no code whose "id" equals the key all
            // give false.
            return !string.IsNullOrWhiteSpace(vehicleRoleKey) && _cadFormContext.CadCodedValueSource.GetVehicleRolesCodeTable()?.GetCode("id", vehicleRoleKey) != null;
        }
    }
}
