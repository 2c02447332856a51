/*
 * Keeps the shared mod-circ field holding a valid code. On activation it registers as a listener
 * with the shared behaviour and recalculates at once, then again on each OnModCirValuesChanged
 * call, and it unregisters on deactivation. The shared behaviour's value is written only when the
 * current value is null or no longer among the valid codes, so a choice that is still valid is
 * kept.
 */
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations
{
    public class ModCircCalculationBehaviour : BaseCalculationBehaviour, IModCirBehaviourListener
    {
        private readonly IModCircSharedBehaviourInternal _modCircBehaviour;

        public ModCircCalculationBehaviour(IModCircSharedBehaviourInternal modCircBehaviour)
        {
            _modCircBehaviour = modCircBehaviour;
        }

        public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
        {
            base.Activate(node, context);

            // Registration comes before the first update, so changes raised by the shared
            // behaviour from then on trigger recalculation.
            _modCircBehaviour.RegisterListener(this, context);
            
            UpdateValue(context);
        }

        public override void Deactivate()
        {
            _modCircBehaviour.UnRegisterListener(this);
            base.Deactivate();
        }
        
        public void OnModCirValuesChanged(IFormUpdateContext context)
        {
            UpdateValue(context);
        }

        private void UpdateValue(IFormUpdateContext context)
        {
            var current = _modCircBehaviour.ModCirField.Value;
            //If the current value is null or is no longer in the list of valid modCirs.
            if (current == null || !_modCircBehaviour.Codes.Contains(current))
            {
                // The value is written to the shared behaviour's ModCirField, not to the node that
                // was activated.
                _modCircBehaviour.ModCirField.SetValueFromCalculation(_modCircBehaviour.Value, context);
            }
        }
    }
}
