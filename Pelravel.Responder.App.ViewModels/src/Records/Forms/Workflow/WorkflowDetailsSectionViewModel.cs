/*
 * Shows a read-only form section holding the server workflow state's current comment, and the
 * section is visible only while that comment is non-empty. The constructor builds the single
 * comment field and marks the section valid and complete. It then subscribes to the form's
 * workflow-state change event and runs UpdateSection once, so the state at construction time is
 * shown. Each later change is passed through the dispatch service before UpdateSection reads the
 * form's state again.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow;

public class WorkflowDetailsSectionViewModel: BaseFieldViewModel, IRecordSectionViewModel
{
	private readonly IForm _form;
	private readonly CurrentStateCommentFieldViewModel _currentStateCommentField;
	
	public WorkflowDetailsSectionViewModel(
		ILogger<WorkflowDetailsSectionViewModel> logger,
		ICompositeNodeViewModel parentVm,
		IForm form,
		IFormViewModelContext context)
		: base(logger, parentVm, context)
	{
		_form = form;
		_currentStateCommentField = new CurrentStateCommentFieldViewModel(this, context);
        
		Fields = new List<IBaseFieldViewModel>() { _currentStateCommentField };
		// The section has no editable input, so it reports itself valid and complete from
		// construction.
		IsValid = true;
		IsComplete = true;
		
		_form.ServerWorkflowStateChanged += FormOnServerWorkflowStateChanged;
		UpdateSection();
	}

	private void FormOnServerWorkflowStateChanged(object sender, EventArgs e)
	{
		_ = _uiContext.DispatchService.InvokeAsync(UpdateSection);
	}

	private void UpdateSection()
	{
		// The null-conditional covers a missing ServerWorkflowState, which is treated the same as
		// an empty comment and hides the section.
		if (!string.IsNullOrEmpty(_form.ServerWorkflowState?.CurrentStateComment))
		{
			IsVisible = true;
			_currentStateCommentField.DisplayValue = _form.ServerWorkflowState.CurrentStateComment;
		}
		else
		{
			IsVisible = false;
		}
	}

	public override string Name => "_WorkflowDetails";
	public override string Label => Resources.Records_WorkflowDetails;
	public string Title => Label;
	public string Subtitle => null;

	public IList<IBaseFieldViewModel> Fields { get; }
	public IEnumerable<IFormContentViewModel> DisplayableContent => Fields;
	public PresenceInfoViewModel PresenceInfo => null;
	public bool ContainsOnlyRichText => false;

	public override void CommitToModel()
	{
		// Don't want to accidentally save changes to a record when the user doesn't mean to
	}
}
