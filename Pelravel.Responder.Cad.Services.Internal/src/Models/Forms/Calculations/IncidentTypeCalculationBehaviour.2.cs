/*
 * Calculates an incident-type choice field from the form's IRF state. On activation it subscribes
 * to the simple incident-type field and computes once, and deactivation unsubscribes. The rule
 * runs in order. Exactly one valid IRF forces that IRF's incident type. Otherwise no simple
 * selection, or a callsign preset on the incident initiate, clears the field. Otherwise the
 * IncidentTypeKey attribute of the chosen simple type picks the code.
 */
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations
{
    public class IncidentTypeCalculationBehaviour : BaseCalculationBehaviour
    {
        private readonly IFormIRFBehaviourInternal _irfBehaviour;
        
        public IncidentTypeCalculationBehaviour(IFormIRFBehaviourInternal irfBehaviourInternal)
        {
            _irfBehaviour = irfBehaviourInternal;
        }
        
        public IInternalChoiceField Field { get; private set; }

        public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
        {
            base.Activate(node, context);

            // The cast assumes the activated node is a choice field; any other field type throws
            // InvalidCastException here.
            Field = (IInternalChoiceField)node;

            // Without a simple incident-type field there is no subscription and no initial
            // calculation, so the field keeps whatever value it had.
            if (_irfBehaviour.SimpleIncidentTypeField != null)
            {
                _irfBehaviour.SimpleIncidentTypeField.InternalValueChanged += SimpleIncidentTypeFieldOnInternalValueChanged;
                CalculateValue(context);
            }
        }

        public override void Deactivate()
        {
            if (_irfBehaviour.SimpleIncidentTypeField != null)
            {
                _irfBehaviour.SimpleIncidentTypeField.InternalValueChanged -= SimpleIncidentTypeFieldOnInternalValueChanged;
            }

            base.Deactivate();
        }

        private void SimpleIncidentTypeFieldOnInternalValueChanged(IFormUpdateContext context)
        {
            CalculateValue(context);
        }

        private void CalculateValue(IFormUpdateContext context)
        {
            //If there is only one incident type show it.
            if (_irfBehaviour.ValidIRFs.Count == 1)
            {
                SetValueById(_irfBehaviour.ValidIRFs.FirstOrDefault()?.IncidentTypeKey, context);
                return;
            }

            // A callsign preset clears the field even when a simple incident type has been chosen,
            // unless the single-IRF rule above already applied.
            if (_irfBehaviour.SimpleIncidentTypeField?.Value == null || _irfBehaviour.GetIncidentInitiate()?.PresetType == IncidentInitiatePresetType.CallsignPreset)
            {
                Field.SetValueFromCalculation(null, context);
                return;
            }

            SetValueById(_irfBehaviour.SimpleIncidentTypeField?.Value?.GetAttributeValue("IncidentTypeKey"), context);
        }

        private void SetValueById(string id, IFormUpdateContext context)
        {
            // The id is resolved against the field's own code table, and the result goes to
            // SetValueFromCalculation.
            var code = Field.CodeTable.GetCodeById(id);
            Field.SetValueFromCalculation(code, context);
        }
    }
}
