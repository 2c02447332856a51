/*
 * Keeps the shared ModCir field holding a value from the shared behaviour's current code list. The
 * behaviour registers as a listener at activation, checks once immediately, and checks again on
 * every OnModCirValuesChanged callback until it is unregistered.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Calculations;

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
        var selected = _modCircBehaviour.ModCirField.Value;

        // A selection still present in Codes is left alone. An empty selection, or one that is no
        // longer offered, is replaced with the shared behaviour's Value.
        if (selected == null || !_modCircBehaviour.Codes.Contains(selected))
        {
            // Writes to the shared field, not to the node this behaviour was activated on.
            _modCircBehaviour.ModCirField.SetValueFromCalculation(_modCircBehaviour.Value, context);
        }
    }
}
