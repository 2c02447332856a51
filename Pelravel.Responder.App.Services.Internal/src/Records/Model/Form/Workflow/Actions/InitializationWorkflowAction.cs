/*
 * Wraps a delegate that runs when the form is initialized and receives the context and the form in
 * that order. CreateStateInitializer builds one that sets a starting form state only when the form
 * has none yet.
 */
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model.Workflow;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions;

public class InitializationWorkflowAction : IInternalFormInitializeAware
{
    private readonly Action<IFormUpdateContext, IFormInternal> _initializeAction;

    public InitializationWorkflowAction(Action<IFormUpdateContext, IFormInternal> initializeAction)
    {
        _initializeAction = initializeAction;
    }

    public void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        // A null delegate turns Initialize into a no-op.
        _initializeAction?.Invoke(context, form);
    }

    public static InitializationWorkflowAction CreateStateInitializer(
        ClientFormState toState, bool isTransient = false
    )
    {
        return new InitializationWorkflowAction((context, form) =>
        {
            // An existing state is left untouched, so a form that already has a state keeps it.
            // With isTransient set, StartTransientState(false) runs before the state update.
            if (form.InternalFormMetaData.FormState == null)
            {
                if (isTransient)
                {
                    form.StartTransientState(false);
                }
                form.InternalFormMetaData.UpdateFormState(toState, context);
            }
        });
    }

    public virtual void Dispose()
    {
    }
}
