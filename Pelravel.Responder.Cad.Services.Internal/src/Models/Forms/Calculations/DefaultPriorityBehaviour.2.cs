/*
 * Fills a choice field with the default priority of the currently matching IRF, looked up by id in
 * the field's own code table. On activation the default is applied only if the field is empty.
 * Every later MatchingIRFChanged event overwrites the value, and clears it when no IRF matches.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Calculations;

public class DefaultPriorityBehaviour : BaseCalculationBehaviour
{
    private readonly IFormIRFBehaviourInternal _behaviour;
    private IInternalChoiceField? _field;

    public DefaultPriorityBehaviour(IFormIRFBehaviourInternal behaviour)
    {
        _behaviour = behaviour;
    }

    public override void Activate(IInternalPrimitiveField node, IFormUpdateContext context)
    {
        base.Activate(node, context);

        // Throws InvalidCastException if the node is not a choice field.
        _field = (IInternalChoiceField)node;
        _behaviour.MatchingIRFChanged += SetDefaultPriority;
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
        var defaultCode = _behaviour.MatchingIRF is not null ? _field!.CodeTable.GetCodeById(_behaviour.MatchingIRF.DefaultPriority) : null;
        _field!.SetValueFromCalculation(defaultCode, context);
    }
}
