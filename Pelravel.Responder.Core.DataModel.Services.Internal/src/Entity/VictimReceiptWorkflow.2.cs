/*
 * Tracks whether a victim receipt is required or has been issued for an entity, attached as a
 * behaviour to the entity's composite field. Activate looks up two nullable-boolean workflow child
 * fields; without the required flag the state is NotApplicable and nothing is subscribed.
 * Otherwise changes to either flag recompute the state, and completeness changes on the root node
 * raise CanIssueChanged. Issuing a receipt sets the issued flag inside a root node edit, which in
 * turn drives the state update through the same subscription. Activate must run before
 * IssueVictimReceipt or CanIssueVictimReceipt, as both dereference the entity field without a null
 * check.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Field.Behaviour;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Base.Updates;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Form.Entity;

public class VictimReceiptWorkflow :
    BaseBehaviour<IInternalCompositeField>, IInternalVictimReceiptWorkflow
{
    private readonly ILogger<VictimReceiptWorkflow> _logger;
    private IInternalCompositeField? _entityField;

    /// <summary>
    /// Both are null when the entity has no such workflow child field, or when that field is not a
    /// nullable-boolean primitive.
    /// </summary>
    private IInternalPrimitiveField<bool?>? _isReceiptRequired;
    private IInternalPrimitiveField<bool?>? _hasIssuedReceipt;

    private VictimReceiptState _state;

    public VictimReceiptWorkflow(ILogger<VictimReceiptWorkflow> logger)
    {
        _logger = logger;
    }

    public event InternalUpdateEvent<IFormUpdateContext>? InternalStateChanged;

    public event EventHandler? StateChanged;

    public event EventHandler? CanIssueChanged;

    public VictimReceiptState VictimReceiptState => _state;

    public bool CanIssueVictimReceipt => IsFormValidForIssue();

    public void IssueVictimReceipt(IVictimReceiptData victimReceiptData)
    {
        // The data is captured first, then the issued flag is set and the root node notified, all
        // inside one edit context.
        _entityField!.RootNodeInternal.Edit(context =>
        {
            IEntityData entityData = _entityField!.GetEntityData();
            
            // If there is no issued-flag field this is skipped, so the state stays
            // ReceiptRequired.
            _hasIssuedReceipt?.SetValueFromCalculation(true, context);

            _entityField!.RootNodeInternal.OnVictimReceiptIssued(entityData, victimReceiptData, context);
        });
    }

    public override void Activate(IInternalCompositeField field, IFormUpdateContext context)
    {
        base.Activate(field, context);

        _entityField = field;

        _isReceiptRequired = TryGetWorkflowField(WorkflowBindingItem.IsReceiptRequired);
        _hasIssuedReceipt = TryGetWorkflowField(WorkflowBindingItem.HasIssuedReceipt);

        if (_isReceiptRequired != null)
        {
            _isReceiptRequired.InternalValueChanged += UpdateEntityWorkflowState;

            // A required flag without an issued flag is allowed but logged, and the issued state
            // then reads as false.
            if (_hasIssuedReceipt != null)
            {
                _hasIssuedReceipt.InternalValueChanged += UpdateEntityWorkflowState;
            }
            else
            {
                _logger.LogWarning("isReceiptRequired workflow binding found without hasIssuedReceipt binding");
            }

            _entityField.RootNodeInternal.InternalCompleteStatusChanged += RootNodeInternalOnInternalCompleteStatusChanged;

            // Computes the initial state at once, so callers see a real state as soon as
            // activation finishes.
            UpdateEntityWorkflowState(context);
        }
        else
        {
            _state = VictimReceiptState.NotApplicable;
        }
    }

    private void RootNodeInternalOnInternalCompleteStatusChanged(IFormUpdateContext context)
    {
        context.FireEventPostUpdate(CanIssueChanged, this);
    }

    private void UpdateEntityWorkflowState(IFormUpdateContext context)
    {
        // A null flag counts as false. Example: required true and issued null gives
        // ReceiptRequired; required null gives ReceiptNotRequired whatever issued holds.
        bool isReceiptRequired = _isReceiptRequired!.Value.GetValueOrDefault();
        bool hasIssuedReceipt = _hasIssuedReceipt?.Value.GetValueOrDefault() ?? false;

        if (isReceiptRequired)
        {
            if (hasIssuedReceipt)
            {
                _state = VictimReceiptState.ReceiptIssued;
            }
            else
            {
                _state = VictimReceiptState.ReceiptRequired;
            }
        }
        else
        {
            _state = VictimReceiptState.ReceiptNotRequired;
        }

        // The internal event fires within the update, while the public StateChanged fires only
        // after the update completes.
        context.FireEvent(InternalStateChanged);
        context.FireEventPostUpdate(StateChanged, this);
    }

    private bool IsFormValidForIssue()
    {
        // Issuing is allowed only while the root node's blocked stages exclude the Active
        // completeness stage.
        return !_entityField!.RootNode.BlockedStages.HasFlag(Configuration.Models.Agency.Forms.Body.Mode.CompletenessStage.Active);
    }

    private IInternalPrimitiveField<bool?>? TryGetWorkflowField(WorkflowBindingItem workflowBinding)
    {
        return _entityField!.GetChildWorkflowField(workflowBinding) as IInternalPrimitiveField<bool?>;
    }

    public override void Deactivate()
    {
        // Mirrors Activate, where both the value handler and the completeness handler were
        // attached only when the required flag was found.
        if (_isReceiptRequired != null)
        {
            _isReceiptRequired.InternalValueChanged -= UpdateEntityWorkflowState;
            _entityField!.RootNodeInternal.InternalCompleteStatusChanged -= RootNodeInternalOnInternalCompleteStatusChanged;
        }

        if (_hasIssuedReceipt != null)
        {
            _hasIssuedReceipt.InternalValueChanged -= UpdateEntityWorkflowState;
        }
        
        base.Deactivate();
    }
}
