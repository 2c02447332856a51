/*
 * Sets a form's starting state during initialization, but only when the form has no state yet, so
 * a form loaded with an existing state keeps it. When built as transient, it first calls
 * StartTransientState(false) on the form before setting the state. Dispose does nothing.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions;

public sealed class SetInitialStateInitializationAction : IInternalFormInitializeAware
{
    private readonly ClientFormState _toState;
    private readonly bool _isTransient;

    public SetInitialStateInitializationAction(ClientFormState toState, bool isTransient = false)
    {
        _toState = toState;
        _isTransient = isTransient;
    }

    public void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        if (!form.InternalFormMetaData.FormState.HasValue)
        {
            if (_isTransient)
            {
                form.StartTransientState(false);
            }

            form.InternalFormMetaData.UpdateFormState(_toState, context);
        }
    }

    public void Dispose()
    {
    }
}
