/*
 * Sets a priority choice field to the default priority of the currently matching IRF, and sets it
 * again every time the shared IRF behaviour reports a new match.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations
{
    public class DefaultPriorityBehaviour : BaseCalculationBehaviour
    {
        private readonly IFormIRFBehaviourInternal _behaviour;
        private IInternalChoiceField _field;

        public DefaultPriorityBehaviour(IFormIRFBehaviourInternal behaviour)
        {
            _behaviour = behaviour;
        }

        public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
        {
            base.Activate(node, context);
            // The cast throws if this behaviour is attached to a field that is not a choice field.
            _field = (IInternalChoiceField)node;

            _behaviour.MatchingIRFChanged += SetDefaultPriority;

            // Only an empty field is defaulted on activation, but every later MatchingIRFChanged
            // overwrites the field's value, whatever it holds.
            if (_field.Value == null)
            {
                SetDefaultPriority(context);
            }
        }

        public override void Deactivate()
        {
            _behaviour.MatchingIRFChanged -= SetDefaultPriority;
            base.Deactivate();
        }

        private void SetDefaultPriority(IFormUpdateContext context)
        {
            // With no matching IRF the code is null, which clears the field.
            var code = _behaviour.MatchingIRF != null ? _field.CodeTable.GetCodeById(_behaviour.MatchingIRF.DefaultPriority) : null;
            _field.SetValueFromCalculation(code, context);
        }
    }
}
