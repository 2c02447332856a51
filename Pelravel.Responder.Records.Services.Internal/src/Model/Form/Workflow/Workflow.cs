/*
 * Tracks which defined workflow state a form is in, keyed by the form-state value in the form's
 * metadata, and offers that state's actions together with general actions. The first Initialize
 * call binds the form, subscribes to metadata change events and initializes every general action
 * and defined state. Every call then runs the initialization action and resolves the current state
 * from metadata. A form-state change re-resolves the state and queues WorkflowStateChanged through
 * the update context, while a sent-status change only queues the event. Activation flags are
 * passed to the current state and the general actions, and a state switch moves activation from
 * the old state to the new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Records.Services.Internal.Logging;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;
using Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Internal;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow;

public class Workflow : IInternalWorkflow
{
    private readonly ILogger<Workflow> _logger;
    private IFormInternal _form;
    /// <summary>
    /// Filled by WorkflowExtensions.DefineState, which overwrites any earlier entry for the same
    /// ClientFormState.
    /// </summary>
    internal readonly IDictionary<ClientFormState, WorkflowState> _workflowStates;
    /// <summary>
    /// Defaults to an initializer targeting Draft, and DefineInitializationState replaces it.
    /// </summary>
    internal IInternalFormInitializeAware _initializationWorkflowAction;
    /// <summary>
    /// Starts as the unknown state until the first metadata resync.
    /// </summary>
    private IInternalWorkflowState _workflowState;
    private readonly List<IInternalFormAction> _generalActions = [];
    /// <summary>
    /// Decides whether a state switch also deactivates the old state and activates the new one.
    /// </summary>
    private bool _isActive;

    public Workflow(ILogger<Workflow> logger, bool isShareWorkflow = false, bool isReviewWorkflow = false)
    {
        IsShareWorkflow = isShareWorkflow;
        IsReviewWorkflow = isReviewWorkflow;
        _logger = logger;
        _workflowStates = new Dictionary<ClientFormState, WorkflowState>();
        _workflowState = global::Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.WorkflowState.UnknownState();
        _initializationWorkflowAction = InitializationWorkflowAction.CreateStateInitializer(
            ClientFormState.Draft);
    }

    /// <summary>
    /// _form is only assigned in Initialize, so this lock and every getter below need Initialize to
    /// have run first.
    /// </summary>
    public object Lock => _form.Lock;

    public void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        // Only the first call binds the form, so a later call keeps the form from the first call.
        if (_form == null)
        {
            // One time setup
            _form = form;
            HookHandlers();
            _generalActions.ForEach(x => x.Initialize(form, context));
            _workflowStates.Values.ForEach(x => x.Initialize(form, context));
        }

        // Runs on every call, not just the first, and before the resync below.
        _initializationWorkflowAction?.Initialize(form, context);

        // Update state from meta data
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

    public Core.GatewayClients.Generated.Records.CurrentStateSentStatus? SentStatus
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
                // Union puts general actions first, then the current state's actions, drops
                // duplicates by equality, and returns a new list built under the lock.
                return _generalActions.Union(_workflowState.FormActions).ToList();
            }
        }
    }

    public event EventHandler WorkflowStateChanged;

    public bool IsShareWorkflow { get; }
    
    public bool IsReviewWorkflow { get; }

    private void InternalFormMetaDataOnSentStatusChanged(IFormUpdateContext context)
    {
        // A sent-status change leaves the current state as it is and only notifies listeners.
        FireStateChanged(context);
    }

    private void FormStateValueSourceOnInternalValueChanged(IFormUpdateContext context)
    {
        // Resyncs before raising the event so handlers read the new state.
        UpdateCurrentStateFromMetaData(context);
        FireStateChanged(context);
    }

    private void UpdateCurrentStateFromMetaData(IFormUpdateContext context)
    {
        using (_logger.NewScope(s => s.Form(_form)))
        {
            // Missing metadata, a null form state and a state with no definition all come back as
            // null.
            var newState = GetDefinedWorkflowState(_form.InternalFormMetaData?.FormState);
            if (newState == null)
            {
                UpdateCurrentState(global::Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.WorkflowState.UnknownState(), context);
                // No default between Submitted, Rejected states, etc. These must be defined explicitly
                _logger.LogError("No suitable workflow defined for null state on form {form}", _form.Name);
            }
            else
            {
                UpdateCurrentState(newState, context);
            }
        }
    }

    private IInternalWorkflowState GetDefinedWorkflowState(ClientFormState? state)
    {
        IInternalWorkflowState newState = null;
        if (state != null)
        {
            // On a miss TryGetValue sets workflowState to null, so newState stays null.
            _workflowStates.TryGetValue(state.Value, out var workflowState);
            newState = workflowState;
        }

        return newState;
    }

    private void UpdateCurrentState(IInternalWorkflowState newState, IFormUpdateContext context)
    {
        // Resolving to the current instance again is a no-op, so leave and enter hooks do not
        // repeat.
        if (!Equals(_workflowState, newState))
        {
            _logger.LogInformation("Updating workflow state from {old} to {new}", _workflowState, newState);
            // Order for an active form moving from Draft to Submitted: Draft deactivates, Draft
            // leaves, the field switches, Submitted enters, then Submitted activates.
            if (_isActive)
                (_workflowState as IInternalFormActiveAware)?.Deactivate(context);
            (_workflowState as IInternalWorkflowStateAware)?.OnStateLeave(context);
            _workflowState = newState;
            (_workflowState as IInternalWorkflowStateAware)?.OnStateEnter(context);
            if (_isActive)
                (_workflowState as IInternalFormActiveAware)?.Activate(context);
        }
    }

    internal void FireStateChanged(IFormUpdateContext context)
    {
        // The context raises the event after the update finishes, not here.
        context.FireEventPostUpdate(WorkflowStateChanged, this);
    }

    /// <summary>
    /// Initialize only initializes the actions present at its first call, so actions should be
    /// added before it.
    /// </summary>
    public void AddGeneralAction(IInternalFormAction action)
    {
        _generalActions.Add(action);
    }

    private void HookHandlers()
    {
        // Hooked before the actions are initialized, so metadata changes they cause reach the
        // handlers.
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
        // Needs _form to be set, because the handlers are removed from the form's metadata.
        UnhookHandlers();
        _generalActions.ForEach(x => x.Dispose());
        _workflowStates.Values.ForEach(x => x.Dispose());
    }
}
