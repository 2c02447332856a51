/*
 * Decides whether incident data may be copied into this form. Initialize records once whether the
 * form holds an incident-record entity, and CanExecute also asks the form on every call whether
 * copying is possible now. While the action is active, it listens for workflow state changes and
 * for completion changes on the workflow-bound case-number field. It re-raises both as its own
 * state change so that observers query CanExecute and IsCaseNumberEmpty again. Every Activate must
 * be matched by a Deactivate so that both handlers are detached.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.Configuration.Models.Shared.Binding;
using Pelravel.Responder.Core.DataModel.Services.Base.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form;
using System;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Workflow.Actions.StandardForm;

public class CaseNumberAwareCopyFromFormAction : BaseFormAction, ICaseNumberAwareCopyFromFormAction
{
	/// <summary>
	/// Set only in Initialize, so the entity check is not repeated on every CanExecute call.
	/// </summary>
	private bool _hasIncidentEntity;

	private IInternalNode _caseNumberField;

	/// <summary>
	/// False when no case-number field was found; true only when the field exists and is not
	/// populated.
	/// </summary>
	public bool IsCaseNumberEmpty => _caseNumberField is { IsPopulated: not true };

	private bool IsFormValid => _hasIncidentEntity && !Form.IsReadOnly();

	public override void Initialize(IFormInternal form, IFormUpdateContext context)
	{
		base.Initialize(form, context);
		_hasIncidentEntity = form.DoesFormContainEntity(MasterEntity.Incident);
	}

	public override void Activate(IFormUpdateContext context)
	{
		base.Activate(context);
		Form.Workflow.WorkflowStateChanged += WorkflowOnWorkflowStateChanged;
		// The `as` gives null when the field is absent or is not an internal node, and the null
		// check below then skips the subscription.
		_caseNumberField = Form.GetWorkflowField(WorkflowBindingItem.CaseNumber) as IInternalNode;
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

	/// <summary>
	/// Both conditions must hold: the entity flag from Initialize and the form's live check.
	/// </summary>
	public override bool CanExecute()
	{
		return IsFormValid;
	}
}
