/*
 * Derives an incident type choice from the shared IRF behaviour and recalculates it whenever the
 * simple incident type field changes. A single valid IRF decides the value outright. Otherwise the
 * field is cleared when no simple type is chosen or the incident was started for person details
 * only. In all other cases it follows the simple type's IncidentTypeKey attribute. When there is
 * no simple incident type field, nothing is calculated or subscribed.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using System.Linq;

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
            Field = (IInternalChoiceField)node;

            // Deactivate reads the same property to unsubscribe, so the handler is removed only if
            // the property still returns the same field then.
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
            // Example: with exactly one valid IRF its key is used even when the simple type field
            // is empty or the preset is PersonDetailsOnly; with none or with two or more, the
            // checks below decide.
            if (_irfBehaviour.ValidIRFs.Count == 1)
            {
                var incidentTypeKey = _irfBehaviour.ValidIRFs.FirstOrDefault()?.IncidentTypeKey;
                SetValueById(incidentTypeKey, context);
            }
            else if (_irfBehaviour.SimpleIncidentTypeField?.Value == null || _irfBehaviour.GetIncidentInitiate()?.PresetType == Core.GatewayClients.Generated.Cad.IncidentInitiatePresetType.PersonDetailsOnly)
            {
                Field.SetValueFromCalculation(null, context);
            }
            else
            {
                // A missing attribute passes a null id on to the code lookup.
                SetValueById(_irfBehaviour.SimpleIncidentTypeField?.Value?.GetAttributeValue("IncidentTypeKey"), context);
            }
        }

        private void SetValueById(string id, IFormUpdateContext context)
        {
            var code = Field.CodeTable.GetCodeById(id);
            Field.SetValueFromCalculation(code, context);
        }
    }
}
