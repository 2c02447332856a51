/*
 * The internal sides of form actions, written from the workflow, its states and the action bases:
 * a form action is initialized with its form and follows the form's activation; a state-aware one
 * also hears its state entered and left; an auto-executing action follows the same life cycle
 * without being offered to the user; a UI action carries its UI action type.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal
{
    public interface IInternalFormAction : IFormAction, IInternalFormInitializeAware, IInternalFormActiveAware
    {
    }

    public interface IInternalStateAwareFormAction : IInternalFormAction, IInternalWorkflowStateAware
    {
    }

    public interface IInternalAutoExecuteWorkflowAction : IInternalFormInitializeAware, IInternalFormActiveAware, IInternalWorkflowStateAware
    {
    }

    public interface IInternalUIFormAction : IInternalStateAwareFormAction, IUIFormAction
    {
    }
}
