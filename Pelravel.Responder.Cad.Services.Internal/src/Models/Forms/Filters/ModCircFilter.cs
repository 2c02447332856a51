/*
 * Takes its codes from a shared behaviour and forwards that behaviour's change notifications.
 * Activate registers this filter as a listener and Deactivate unregisters it. Each
 * OnModCirValuesChanged callback raises FilteredCodesChanged, and the next read of FilteredCodes
 * returns the shared behaviour's current codes.
 */
using Pelravel.Responder.Cad.Services.Internal.Models.Forms.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Forms.Filters;

public class ModCircFilter : BaseDependentChoiceFilter, IModCirBehaviourListener
{
    private readonly IModCircSharedBehaviourInternal _modCircBehaviour;

    public ModCircFilter(IModCircSharedBehaviourInternal modCircBehaviour)
    {
        _modCircBehaviour = modCircBehaviour;
    }

    public override void Activate(ICodeField dependentField, IFormUpdateContext context)
    {
        _modCircBehaviour.RegisterListener(this, context);
    }

    public override void Deactivate()
    {
        _modCircBehaviour.UnRegisterListener(this);
    }

    protected override IEnumerable<Code>? EvaluateCodes()
    {
        return _modCircBehaviour.Codes;
    }

    public void OnModCirValuesChanged(IFormUpdateContext context)
    {
        RaiseCodeChanges();
    }
}
