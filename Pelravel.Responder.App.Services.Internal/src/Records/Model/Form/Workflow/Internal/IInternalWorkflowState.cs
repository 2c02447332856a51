/*
 * Defines a workflow state's internals. A state is initialized with its form, activated and
 * deactivated with it, notified on entry and exit, and lists the form actions available while it
 * is current.
 */
using System.Collections.Generic;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal
{
    /// <summary>
    /// The internals of a workflow state
    /// </summary>
    public interface IInternalWorkflowState : IInternalFormInitializeAware, IInternalWorkflowStateAware, IInternalFormActiveAware, IWorkflowState
    {
        /// <summary>
        /// Read-only, so callers can list the actions but cannot add or remove them through this
        /// property.
        /// </summary>
        IReadOnlyCollection<IFormAction> FormActions { get; }

    }

    /// <summary>
    /// The lifecycle events of a <see cref="IInternalWorkflowState"/>
    /// </summary>
    public interface IInternalWorkflowStateAware
    {
        /// <summary>
        /// Called when the state is entered
        /// </summary>
        /// <param name="context">The context this is happening in, used to determine what updates are provided to listeners</param>
        void OnStateEnter(Core.DataModel.Services.Base.Form.Node.IFormUpdateContext context);
        /// <summary>
        /// Called when the state is left
        /// </summary>
        /// <param name="context">The context this is happening in, used to determine what updates are provided to listeners</param>
        void OnStateLeave(Core.DataModel.Services.Base.Form.Node.IFormUpdateContext context);
    }
}
