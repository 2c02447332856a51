/*
 * Fills a priority choice field with the default priority of the rule that the shared IRF
 * behaviour currently matches, and refreshes the value whenever that match changes.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;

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

        _field = (IInternalChoiceField)node;
        _behaviour.MatchingIRFChanged += SetDefaultPriority;

        // An existing value is kept at activation, but later MatchingIRFChanged events overwrite
        // it regardless.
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
        // With no matching rule or no code table this yields null, and writing null clears the
        // field.
        Code defaultPriority = _behaviour.MatchingIRF != null
            ? _field.CodeTable?.GetCodeById(_behaviour.MatchingIRF.DefaultPriority)
            : null;

        _field.SetValueFromCalculation(defaultPriority, context);
    }
}
