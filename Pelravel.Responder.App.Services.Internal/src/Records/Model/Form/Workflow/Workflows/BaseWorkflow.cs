/*
 * Runs a form's state machine, whose current state always follows the FormState value in the form
 * metadata. Subclass constructors register states and general actions. Initialize binds the form,
 * hooks the metadata events and initializes every action and state, then runs the initial-state
 * actions and syncs the current state. A FormState change leaves the old state and enters the new
 * one, and then raises WorkflowStateChanged through the update context; a SentStatus change raises
 * the event without any transition.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Internal;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Workflows
{
    public abstract class BaseWorkflow : IInternalWorkflow
    {
        /// <summary>
        /// Keyed by ClientFormState, so defining the same state twice replaces the earlier
        /// definition and its actions.
        /// </summary>
        private readonly Dictionary<ClientFormState, WorkflowState> _workflowStates = new Dictionary<ClientFormState, WorkflowState>();
        private readonly List<IInternalFormInitializeAware> _initializationActions = new List<IInternalFormInitializeAware>();
        private readonly List<IInternalFormAction> _generalActions = new List<IInternalFormAction>();
        private readonly ILogger<BaseWorkflow> _logger;
        private IFormInternal _form;
        private IInternalWorkflowState _workflowState;
        private bool _isActive;

        protected BaseWorkflow(ILogger<BaseWorkflow> logger, bool isReviewWorkflow = false)
        {
            IsReviewWorkflow = isReviewWorkflow;
            _logger = logger;
            _workflowState = Workflow.WorkflowState.UnknownState();
        }

        /// <summary>
        /// There is no fallback here, unlike in WorkflowState, so the locked properties below need
        /// Initialize to have run first.
        /// </summary>
        private object Lock => _form.Lock;

        public IFormInternal Form => _form;

        public void Initialize(IFormInternal form, IFormUpdateContext context)
        {
            // Only the first call binds the form, hooks handlers and initializes actions and
            // states. A later call, even with a different form, keeps the first form and only
            // reruns the initialization actions and the state sync.
            if (_form == null)
            {
                _form = form;
                HookHandlers();
                _generalActions.ForEach(x => x.Initialize(form, context));
                _workflowStates.Values.ForEach(x => x.Initialize(form, context));
            }

            // Initialization actions, such as the one DefineInitialState adds, run on every call
            // and before the sync. Any FormState they write is therefore the value
            // UpdateCurrentStateFromMetaData reads.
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

        public CurrentStateV3SentStatus? SentStatus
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
                    // Union drops duplicates, so an action registered both generally and on the
                    // current state appears once; general actions come first.
                    return _generalActions.Union(_workflowState.FormActions).ToList();
                }
            }
        }

        public bool IsReviewWorkflow { get; }
        public event EventHandler WorkflowStateChanged;

        private void InternalFormMetaDataOnSentStatusChanged(IFormUpdateContext context)
        {
            FireStateChanged(context);
        }

        private void FormStateValueSourceOnInternalValueChanged(IFormUpdateContext context)
        {
            // The state is resynced before the event is raised, so listeners that read
            // WorkflowState see the new state.
            UpdateCurrentStateFromMetaData(context);
            FireStateChanged(context);
        }

        private void UpdateCurrentStateFromMetaData(IFormUpdateContext context)
        {
            using (_logger.NewScope(s => s.Form(_form)))
            {
                // A null FormState, or one this workflow never defined, falls back to Unknown and
                // logs an error. For example, an incident record whose FormState is Draft matches
                // none of its five defined states.
                var definedState = GetDefinedWorkflowState(_form.InternalFormMetaData?.FormState);
                if (definedState == null)
                {
                    UpdateCurrentState(Workflow.WorkflowState.UnknownState(), context);
                    _logger.LogError("No suitable workflow defined for null state on form {form}", _form.Name);
                    return;
                }

                UpdateCurrentState(definedState, context);
            }
        }

        private IInternalWorkflowState GetDefinedWorkflowState(ClientFormState? state)
        {
            if (state == null)
                return null;
            _workflowStates.TryGetValue(state.Value, out var workflowState);
            return workflowState;
        }

        private void UpdateCurrentState(IInternalWorkflowState newState, IFormUpdateContext context)
        {
            // Equality is by reference, so rereading the same defined state does nothing. Each
            // fallback creates a new unknown instance, however, and so runs a full leave and
            // enter.
            if (!Equals(_workflowState, newState))
            {
                _logger.LogInformation("Updating workflow state from {old} to {new}", _workflowState, newState);
                // The order is deactivate, leave, swap, enter, activate. States are switched on
                // and off only while Activate has been called without a later Deactivate.
                if (_isActive)
                    (_workflowState as IInternalFormActiveAware)?.Deactivate(context);
                (_workflowState as IInternalWorkflowStateAware)?.OnStateLeave(context);
                _workflowState = newState;
                (_workflowState as IInternalWorkflowStateAware)?.OnStateEnter(context);
                if (_isActive)
                    (_workflowState as IInternalFormActiveAware)?.Activate(context);
            }
        }

        private void FireStateChanged(IFormUpdateContext context)
        {
            context.FireEventPostUpdate(WorkflowStateChanged, this);
        }

        protected BaseWorkflow WithGeneralAction(IInternalFormAction action)
        {
            _generalActions.Add(action);
            return this;
        }

        /// <summary>
        /// Only records an initialization action. Unless the same state is also registered with
        /// DefineState, the sync after it falls back to Unknown.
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
            var workflowState = new WorkflowState(state, isReadOnly);
            return DefineState(workflowState);
        }

        private WorkflowState DefineState(WorkflowState state)
        {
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
            // Unhooking needs the form bound by Initialize. It comes first, so no metadata change
            // reaches actions while they are being disposed.
            UnhookHandlers();
            _generalActions.ForEach(x => x.Dispose());
            _workflowStates.Values.ForEach(x => x.Dispose());
        }
    }
}
