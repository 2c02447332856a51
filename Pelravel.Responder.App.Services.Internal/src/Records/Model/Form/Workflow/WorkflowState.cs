/*
 * Holds one state of a workflow together with the user actions offered in it and the actions that
 * run automatically. The owning workflow builds it by chaining WithAction and WithAutoAction, and
 * Initialize then binds the state and all its actions to the form. After that, every lifecycle
 * call (enter, leave, activate, deactivate, dispose) is forwarded to the user actions first and
 * the auto actions second.
 */
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow
{
    public class WorkflowState : IInternalWorkflowState, IInternalFormInitializeAware, IInternalWorkflowStateAware, IInternalFormActiveAware
    {
        private readonly List<IInternalStateAwareFormAction> _formActions = new List<IInternalStateAwareFormAction>();
        private readonly List<IInternalAutoExecuteWorkflowAction> _autoActions = new List<IInternalAutoExecuteWorkflowAction>();
        private IFormInternal _form;

        public WorkflowState(ClientFormState state, bool isReadOnly = false)
        {
            IsReadOnly = isReadOnly;
            State = state;
        }

        /// <summary>
        /// Before Initialize there is no form, so the state locks on itself. Once bound, it shares
        /// the form's lock, so FormActions reads line up with other work done under that lock.
        /// </summary>
        private object Lock => _form?.Lock ?? this;
        public static WorkflowState UnknownState()
        {
            // Each call creates a new read-only instance with no actions. WorkflowState does not
            // override Equals, so two unknown states are never equal to each other.
            return new WorkflowState(ClientFormState.Unknown, true);
        }

        public ClientFormState State { get; }
        public bool IsReadOnly { get; }
        public IReadOnlyCollection<IFormAction> FormActions
        {
            get
            {
                lock (Lock)
                {
                    // Returns a copy, so callers can enumerate it after the lock is released.
                    return _formActions.ToList();
                }
            }
        }

        /// <summary>
        /// Returns this instance so a constructor can chain several actions onto one state.
        /// Duplicates are kept, and each one is initialized and notified separately.
        /// </summary>
        public WorkflowState WithAction(IInternalStateAwareFormAction action)
        {
            _formActions.Add(action);
            return this;
        }

        public WorkflowState WithAutoAction(IInternalAutoExecuteWorkflowAction action)
        {
            _autoActions.Add(action);
            return this;
        }

        public virtual void Initialize(IFormInternal form, IFormUpdateContext context)
        {
            _form = form;
            // Auto actions receive the same form and context as user actions but never appear in
            // FormActions.
            _formActions.ForEach(x => x.Initialize(form, context));
            _autoActions.ForEach(x => x.Initialize(form, context));
        }

        public virtual void OnStateEnter(IFormUpdateContext updateContext)
        {
            _formActions.ForEach(x => x.OnStateEnter(updateContext));
            _autoActions.ForEach(x => x.OnStateEnter(updateContext));
        }

        public virtual void OnStateLeave(IFormUpdateContext updateContext)
        {
            _formActions.ForEach(x => x.OnStateLeave(updateContext));
            _autoActions.ForEach(x => x.OnStateLeave(updateContext));
        }

        public void Activate(IFormUpdateContext context)
        {
            _formActions.ForEach(x => x.Activate(context));
            _autoActions.ForEach(x => x.Activate(context));
        }

        public void Deactivate(IFormUpdateContext context)
        {
            _formActions.ForEach(x => x.Deactivate(context));
            _autoActions.ForEach(x => x.Deactivate(context));
        }

        public override string ToString()
        {
            return State.ToString();
        }

        public virtual void Dispose()
        {
            _formActions.ForEach(x => x.Dispose());
            _autoActions.ForEach(x => x.Dispose());
        }
    }
}
