/*
 * Keeps a field's mode in step with a shared ModCirc behaviour. It registers itself as a listener
 * on activation and applies the shared FieldMode at once. It reapplies that mode each time the
 * shared values change, and unregisters on deactivation.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Shared;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Forms.Modes;

public class ModCircModeBehaviour : BaseBehaviour<IInternalField>, IModCirBehaviourListener, IModeBehaviour
{
    private readonly IModCircSharedBehaviourInternal _modCircBehaviour;
    public ModCircModeBehaviour(IModCircSharedBehaviourInternal modCircBehaviour)
    {
        _modCircBehaviour = modCircBehaviour;
    }
    public override void Activate(IInternalField node, IFormUpdateContext context)
    {
        base.Activate(node, context);
        _modCircBehaviour.RegisterListener(this, context);
        UpdateMode(context);
    }

    public override void Deactivate()
    {
        _modCircBehaviour.UnRegisterListener(this);
        base.Deactivate();
    }

    public void OnModCirValuesChanged(IFormUpdateContext context)
    {
        UpdateMode(context);
    }

    private void UpdateMode(IFormUpdateContext context)
    {
        // The mode is applied to the shared behaviour's ModCirField, not to the node this
        // behaviour was activated on.
        _modCircBehaviour.ModCirField.SetIntrinsicMode(_modCircBehaviour.FieldMode, context);
    }
}
