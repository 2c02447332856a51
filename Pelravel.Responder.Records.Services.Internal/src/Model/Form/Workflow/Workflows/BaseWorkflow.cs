/*
 * Tracks which defined state a form is in and offers that state's actions together with the
 * workflow-wide ones. Subclass constructors register states, general actions and initialization
 * actions. Initialize then binds one form, hooks its metadata events and derives the current state
 * from the metadata's form state. When that value changes, the state is swapped with
 * deactivate/leave/enter/activate callbacks and WorkflowStateChanged is queued through the update
 * context; a sent-status change only queues the event. Reads of the state, the sent status and the
 * actions all lock on the form's lock.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Internal.Logging;
using Pelravel.Responder.Records.Services.Model.Workflow;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Action = System.Action;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Workflows
{
    public abstract class BaseWorkflow : IInternalWorkflow
    {
        private readonly ILogger<BaseWorkflow> _logger;
        /// <summary>
        /// Holds one state object per ClientFormState, and the current state is always looked up
        /// here, so a form state with no entry resolves to the unknown state.
        /// </summary>
        private readonly Dictionary<ClientFormState, WorkflowState> _workflowStates = new Dictionary<ClientFormState, WorkflowState>();
        private readonly List<IInternalFormInitializeAware> _initializationActions = new List<IInternalFormInitializeAware>();
        private readonly List<IInternalFormAction> _generalActions = new List<IInternalFormAction>();
        private IFormInternal _form;
        private IInternalWorkflowState _workflowState;
        /// <summary>
        /// Mirrors Activate/Deactivate, so a state swap activates the new state only while the
        /// workflow itself is active.
        /// </summary>
        private bool _isActive;

        public event EventHandler WorkflowStateChanged;

        protected BaseWorkflow(ILogger<BaseWorkflow> logger, bool isReviewWorkflow = false)
        {
            IsReviewWorkflow = isReviewWorkflow;
            _logger = logger;
            // The workflow stays in the unknown state until Initialize reads the form's metadata.
            _workflowState = Workflow.WorkflowState.UnknownState();
        }

        private object Lock => _form.Lock;

        public void Initialize(IFormInternal form, IFormUpdateContext context)
        {
            // Only the first call binds the form, hooks the handlers and initializes the general
            // actions and states; later calls rerun just the initialization actions and the state
            // lookup.
            if (_form == null)
            {
                _form = form;
                HookHandlers();
                _generalActions.ForEach(x => x.Initialize(form, context));
                _workflowStates.Values.ForEach(x => x.Initialize(form, context));
            }
            // Initialization actions run before the lookup, so for a form with no stored state the
            // initial state they write is what the lookup then finds.
            _initializationActions.ForEach(x => x.Initialize(form, context));
            UpdateCurrentStateFromMetaData(context);
        }

        public void Activate(IFormUpdateContext context)
        {
            _isActive = true;
            (_workflowState as IInternalFormActiveAware)?.Activate(context);
            _generalActions.ForEach(x => x.Activate(context));
        }

        public void Deactivate(IFormUpdateContext context)
        {
            _isActive = false;
            (_workflowState as IInternalFormActiveAware)?.Deactivate(context);
            _generalActions.ForEach(x => x.Deactivate(context));
        }

        public IWorkflowState WorkflowState
        {
            get
            {
                lock (Lock)
                {
                    return _workflowState;
                }
            }
        }

        public CurrentStateSentStatus? SentStatus
        {
            get
            {
                lock (Lock)
                {
                    return _form.InternalFormMetaData.SentStatus;
                }
            }
        }

        public IReadOnlyList<IFormAction> UserActions
        {
            get
            {
                lock (Lock)
                {
                    // Union also drops an action that is both general and attached to the current
                    // state, and ToList gives callers a snapshot taken under the lock.
                    return _generalActions.Union(_workflowState.FormActions).ToList();
                }
            }
        }

        public bool IsReviewWorkflow { get; }

        private void InternalFormMetaDataOnSentStatusChanged(IFormUpdateContext context)
        {
            // A sent-status change leaves the current state as it is and only notifies listeners.
            FireStateChanged(context);
        }       

        private void FormStateValueSourceOnInternalValueChanged(IFormUpdateContext context)
        {
            // The state is recomputed before the event is queued, so listeners reading
            // WorkflowState get the new state.
            UpdateCurrentStateFromMetaData(context);
            FireStateChanged(context);
        }

        private void UpdateCurrentStateFromMetaData(IFormUpdateContext context)
        {
            using (_logger.NewScope(s => s.Form(_form)))
            {
                var newState = GetDefinedWorkflowState(_form.InternalFormMetaData?.FormState);

                // Reached both when the metadata holds no state and when it holds one this
                // workflow never defined, e.g. Draft on an IncidentRecordWorkflow.
                if (newState == null)
                {
                    UpdateCurrentState(Workflow.WorkflowState.UnknownState(), context);
                    _logger.LogError("No suitable workflow defined for null state on form {form}", _form.Name);
                    return;
                }

                UpdateCurrentState(newState, context);
            }
        }

        private IInternalWorkflowState GetDefinedWorkflowState(ClientFormState? state)
        {
            if (state.HasValue)
            {
                _workflowStates.TryGetValue(state.Value, out var result);
                return result;
            }

            return null;
        }

        private void UpdateCurrentState(IInternalWorkflowState newState, IFormUpdateContext context)
        {
            // Equals stops a repeat of the same state from re-running the leave and enter
            // callbacks.
            if (!Equals(_workflowState, newState))
            {
                _logger.LogInformation("Updating workflow state from {old} to {new}", _workflowState, newState);

                // For an active workflow moving from Draft to Cancelled, Draft is deactivated,
                // Draft leaves, the field changes, Cancelled enters, and then Cancelled is
                // activated; an inactive workflow skips both activation steps.
                if (_isActive)
                {
                    (_workflowState as IInternalFormActiveAware)?.Deactivate(context);
                }
                (_workflowState as IInternalWorkflowStateAware)?.OnStateLeave(context);
                _workflowState = newState;
                (_workflowState as IInternalWorkflowStateAware)?.OnStateEnter(context);

                if (_isActive)
                {
                    (_workflowState as IInternalFormActiveAware)?.Activate(context);
                }
            }
        }

        private void FireStateChanged(IFormUpdateContext context)
        {
            // The event is handed to the update context rather than invoked here, with this
            // workflow as the sender.
            context.FireEventPostUpdate(WorkflowStateChanged, this);
        }

        /// <summary>
        /// General actions are offered in every state; the method returns this for chaining.
        /// </summary>
        protected BaseWorkflow WithGeneralAction(IInternalFormAction action)
        {
            _generalActions.Add(action);
            return this;
        }
        /// <summary>
        /// Queues an initialization action that writes toState only when the form has no state yet,
        /// passing isTransient through.
        /// </summary>
        protected BaseWorkflow DefineInitialState(ClientFormState toState, bool isTransient = false)
        {
            return WithInitializationAction(new SetInitialStateInitializationAction(toState, isTransient));
        }
        private BaseWorkflow WithInitializationAction(IInternalFormInitializeAware action)
        {
            _initializationActions.Add(action);
            return this;
        }
        protected WorkflowState DefineState(ClientFormState state, bool isReadOnly = false)
        {
            var result = new WorkflowState(state, isReadOnly);
            return DefineState(result);
        }
        private WorkflowState DefineState(WorkflowState state)
        {
            // The indexer replaces an earlier definition of the same ClientFormState, so the last
            // definition wins.
            _workflowStates[state.State] = state;
            return state;
        }

        private void HookHandlers()
        {
            _form.InternalFormMetaData.FormStateValueSource.InternalValueChanged += FormStateValueSourceOnInternalValueChanged;
            _form.InternalFormMetaData.SentStatusChanged += InternalFormMetaDataOnSentStatusChanged;
        }

        private void UnhookHandlers()
        {
            _form.InternalFormMetaData.FormStateValueSource.InternalValueChanged -= FormStateValueSourceOnInternalValueChanged;
            _form.InternalFormMetaData.SentStatusChanged -= InternalFormMetaDataOnSentStatusChanged;
        }

        public void Dispose()
        {
            UnhookHandlers();
            _generalActions.ForEach(x => x.Dispose());
            _workflowStates.Values.ForEach(x => x.Dispose());
        }
    }
}
