/*
 * Keeps the shared mod-circ field on one of the shared behaviour's allowed codes. On activation
 * and on every notification from the shared behaviour, an empty value or one not in Codes is
 * replaced by the shared behaviour's Value. Writes go to the shared behaviour's ModCirField, not
 * to the node passed to Activate.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using System.Linq;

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
            var code = _modCircBehaviour.ModCirField.Value;
            // A value that is still in Codes is kept, so an earlier choice survives later
            // notifications as long as it stays allowed.
            if (code == null || !_modCircBehaviour.Codes.Contains(code))
            {
                _modCircBehaviour.ModCirField.SetValueFromCalculation(_modCircBehaviour.Value, context);
            }
        }
    }
}
