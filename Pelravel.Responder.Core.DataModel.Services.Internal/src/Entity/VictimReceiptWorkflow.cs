/*
 * Behaviour on a composite entity field that tracks whether a victim receipt is required and
 * whether it has been issued, using two optional boolean workflow child fields. Activate looks up
 * those fields, subscribes to their value changes and to the root node's completeness changes, and
 * computes the first state; Deactivate removes the same subscriptions. The state is Invalid when
 * there is no required field, NotApplicable when required is false or null, and otherwise Issued
 * or NotIssued depending on the issued flag. Issuing sets the issued flag and notifies the root
 * node inside a single root node edit.
 */
using System;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.ValueSource;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public class
    VictimReceiptWorkflow : BaseBehaviour<IInternalCompositeField>, IInternalVictimReceiptWorkflow
{
    private readonly ILogger<VictimReceiptWorkflow> _logger;

    /// <summary>
    /// Assigned in Activate, so every member that reads it expects Activate to have run first.
    /// </summary>
    private IInternalCompositeField _entityField;
    private IInternalPrimitiveField<bool?> _isReceiptRequired;
    private IInternalPrimitiveField<bool?> _hasIssuedReceipt;
    /// <summary>
    /// Holds the enum's default value until Activate sets it.
    /// </summary>
    private VictimReceiptState _state;

    /// <summary>
    /// Raised inside the update context, while StateChanged and CanIssueChanged are queued to fire
    /// after the update.
    /// </summary>
    public event InternalUpdateEvent<IFormUpdateContext> InternalStateChanged;

    public event EventHandler StateChanged;

    public event EventHandler CanIssueChanged;

    public VictimReceiptWorkflow(ILogger<VictimReceiptWorkflow> logger)
    {
        _logger = logger;
    }

    public VictimReceiptState VictimReceiptState => _state;

    /// <summary>
    ///     If the current form is in a valid state an Victim Receipt can be issued.
    /// </summary>
    public bool CanIssueVictimReceipt => IsFormValidForIssue();

    /// <summary>
    /// Reads the entity data, sets the issued flag and notifies the root node within one edit, so
    /// all changes share one update context. When there is no issued field, the flag is skipped but
    /// the root node is still told that a receipt was issued.
    /// </summary>
    public void IssueVictimReceipt(IVictimReceiptData victimReceiptData)
    {
        _entityField.RootNodeInternal.Edit(context =>
        {
            var entityData = _entityField.GetEntityData();
            _hasIssuedReceipt?.SetValueFromCalculation(true, context);
            _entityField.RootNodeInternal.OnVictimReceiptIssued(entityData, victimReceiptData, context);
        });
    }
        
    public override void Activate(IInternalCompositeField field, IFormUpdateContext context)
    {
        base.Activate(field, context);
        _entityField = field;
        // Each lookup yields null when the binding is absent or when the child is not a bool?
        // primitive field.
        _isReceiptRequired = TryGetWorkflowField(WorkflowBindingItem.IsReceiptRequired);
        _hasIssuedReceipt = TryGetWorkflowField(WorkflowBindingItem.HasIssuedReceipt);

        // Without the required field the workflow stays Invalid and subscribes to nothing.
        if (_isReceiptRequired != null)
        {
            _isReceiptRequired.InternalValueChanged += UpdateEntityWorkflowState;
            if (_hasIssuedReceipt != null)
            {
                _hasIssuedReceipt.InternalValueChanged += UpdateEntityWorkflowState;
            }
            else
            {
                // The workflow still runs and treats issued as false, so a required receipt stays
                // NotIssued.
                _logger.LogWarning(
                    "isReceiptRequired workflow binding found without hasIssuedReceipt binding");
            }

            // A completeness change only raises CanIssueChanged, because CanIssueVictimReceipt is
            // recomputed each time it is read.
            _entityField.RootNodeInternal.InternalCompleteStatusChanged +=
                RootNodeInternalOnInternalCompleteStatusChanged;

            // Sets the state at once so it is correct before either field changes.
            UpdateEntityWorkflowState(context);
        }
        else
        {
            _state = VictimReceiptState.Invalid;
        }
    }

    private void RootNodeInternalOnInternalCompleteStatusChanged(IFormUpdateContext context)
    {
        context.FireEventPostUpdate(CanIssueChanged, this);
    }

    private void UpdateEntityWorkflowState(IFormUpdateContext context)
    {
        // Null counts as false. For example, required true with issued null gives NotIssued, and
        // required null gives NotApplicable whatever issued holds.
        var receiptIsRequired = _isReceiptRequired.Value ?? false;
        var receiptIsIssued = _hasIssuedReceipt?.Value ?? false;

        if (receiptIsRequired)
        {
            _state = receiptIsIssued ? VictimReceiptState.Issued : VictimReceiptState.NotIssued;
        }
        else
        {
            _state = VictimReceiptState.NotApplicable;
        }

        // Internal listeners are notified during the update, and public StateChanged subscribers
        // only once it has finished.
        context.FireEvent(InternalStateChanged);
        context.FireEventPostUpdate(StateChanged, this);
    }

    private bool IsFormValidForIssue()
    {
        // Issuing is allowed unless the Complete stage is among the root node's blocked stages.
        return !_entityField.RootNode.BlockedStages.HasFlag(CompletenessStage.Complete);
    }

    private IInternalPrimitiveField<bool?> TryGetWorkflowField(WorkflowBindingItem workflowBinding)
    {
        return _entityField.GetChildWorkflowField(workflowBinding) as IInternalPrimitiveField<bool?>;
    }

    public override void Deactivate()
    {
        // The completeness handler was only attached when the required field existed, so it is
        // detached under the same condition.
        if (_isReceiptRequired != null)
        {
            _isReceiptRequired.InternalValueChanged -= UpdateEntityWorkflowState;
            _entityField.RootNodeInternal.InternalCompleteStatusChanged -=
                RootNodeInternalOnInternalCompleteStatusChanged;
        }

        if (_hasIssuedReceipt != null)
        {
            _hasIssuedReceipt.InternalValueChanged -= UpdateEntityWorkflowState;
        }

        base.Deactivate();
    }
}
