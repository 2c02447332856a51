/*
 * Runs the dialog that collects submission input for a form and passes it to a caller-supplied
 * submit action. OnShown reads the root form and callback from the navigation parameters and
 * builds the submission form; this must happen before any submit. A form with an offline submit
 * spec gets an offline form, which includes a comment control only when the comment mode is User.
 * Any other form gets an online form tied to the server's current workflow step and its first
 * user-input control.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;

public class SubmissionFormDialogViewModel : BaseSimpleFormDialogViewModel<SubmissionFormViewModel, ISubmissionForm>
{
    private readonly ISubmissionFormFactory _submissionFormFactory;

    public SubmissionFormDialogViewModel(
        ILogger<SubmissionFormDialogViewModel> logger,
        IUiContext uiContext,
        ISubmissionFormFactory submissionFormFactory)
        : base(logger, uiContext)
    {
        _submissionFormFactory = submissionFormFactory;
    }

    private IForm _form;
    private Action<WorkflowUpdateRequestProperties> _submitAction;
    private string _serverLabel;

    public override void OnShown(NavigationParameters p)
    {
        _form = p.Get<IForm>("rootForm");
        _submitAction = p.Get<Action<WorkflowUpdateRequestProperties>>("SubmitAction");
        
        var submissionForm = CreateSubmissionForm();
        InitialiseForm(submissionForm);
    }
    
    private ISubmissionForm CreateSubmissionForm()
    {
        // The offline branch returns before ServerWorkflowState is read and leaves _serverLabel
        // unset, so the button shows the default Submit text.
        if (_form.FormInfo.SubmitSpec is OfflineSubmitSpec offlineSubmitSpec)
        {
            return _submissionFormFactory.CreateOfflineForm(
                requiresComment: offlineSubmitSpec.Comment == CommentMode.Required);
        }

        var serverWorkflowState = _form.ServerWorkflowState;
        
        // FirstOrDefault yields null when there is no Submit control, and the online form and
        // label are then built without one.
        var userInputControl = serverWorkflowState.Controls.FirstOrDefault(x =>
            x.ControlType == WorkflowControlControlType.Submit);

        // The notification is raised under SubmitButtonLabel's name because that computed property
        // reads _serverLabel.
        SetProperty(ref _serverLabel, userInputControl?.ControlLabel, nameof(SubmitButtonLabel));
        
        return _submissionFormFactory.CreateOnlineForm(
            currentStepId: serverWorkflowState.CurrentStepId,
            workflowControl: userInputControl);
    }
    
    public override string SubmitButtonLabel => !string.IsNullOrWhiteSpace(_serverLabel)
        ? _serverLabel
        : WorkflowActionType.Submit.GenerateDefaultLabel();

    protected override UserAction SubmitAction => UserAction.SubmitFormSubmit;

    protected override SubmissionFormViewModel CreateSimpleForm(ISubmissionForm form) =>
        _uiContext.ParameterizedViewModelFactory
            .CreateViewModel<SubmissionFormViewModel, ISubmissionForm>(form);

    protected override void OnSubmit()
    {
        _logger.LogInformation("Submitting: {formId}", _form.Id);
        
        // The callback runs before base.OnSubmit; the recall dialog, by contrast, waits for a
        // Closed status.
        _submitAction(Form.ToDto());
        base.OnSubmit();
    }
}
