/*
 * Form action that can execute only when the form contains an Incident entity and is not
 * read-only. It also reports whether the bound case number field is empty. While active, it
 * listens to workflow state changes and to the case number field's completeness changes, and
 * re-raises each as its own state change so callers re-read CanExecute and IsCaseNumberEmpty.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Core;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Records.Services.Model.Workflow;

namespace Pelravel.Responder.Records.Services.Internal.Model.Form.Workflow.Actions;

public class CaseNumberAwareCopyFromFormAction
    : BaseFormAction,
        ICaseNumberAwareCopyFromFormAction
{
    private bool _hasIncidentEntity;
    private IInternalNode _caseNumberField;

    public override void Initialize(IFormInternal form, IFormUpdateContext context)
    {
        base.Initialize(form, context);
        // Incident presence is computed once at initialization and is not checked again later.
        _hasIncidentEntity = form.DoesFormContainEntity(MasterEntity.Incident);
    }

    public override void Activate(IFormUpdateContext context)
    {
        base.Activate(context);

        Form.Workflow.WorkflowStateChanged += WorkflowOnWorkflowStateChanged;
        // The field is looked up on every Activate. It is null when no case number is bound or the
        // node is not an IInternalNode, and in that case no subscription is made.
        _caseNumberField =
            ((IWorkflowBoundForm)Form).GetWorkflowField(WorkflowBindingItem.CaseNumber) as IInternalNode;
        if (_caseNumberField != null)
        {
            _caseNumberField.InternalCompleteStatusChanged += CaseNumberFieldOnInternalCompleteStatusChanged;
        }
    }

    public override void Deactivate(IFormUpdateContext context)
    {
        base.Deactivate(context);
        Form.Workflow.WorkflowStateChanged -= WorkflowOnWorkflowStateChanged;

        if (_caseNumberField != null)
        {
            _caseNumberField.InternalCompleteStatusChanged -= CaseNumberFieldOnInternalCompleteStatusChanged;
        }
    }

    private void WorkflowOnWorkflowStateChanged(object sender, EventArgs e)
    {
        RaiseStateChanged();
    }

    private void CaseNumberFieldOnInternalCompleteStatusChanged(IFormUpdateContext context)
    {
        RaiseStateChanged();
    }

    protected override bool CanExecute(IFormUpdateContext context)
    {
        return IsFormValid;
    }

    /// <summary>
    /// Read-only status is evaluated on each call, unlike the incident flag cached in Initialize.
    /// </summary>
    private bool IsFormValid => _hasIncidentEntity && !Form.IsReadOnly();

    /// <summary>
    /// False when no case number field was found, so an unbound field never counts as empty.
    /// </summary>
    public bool IsCaseNumberEmpty => _caseNumberField is { IsPopulated: false };
}
