/*
 * Runs the dialog that collects recall input and hands it to a caller-supplied recall action, then
 * waits for the form's recall manager to report the recall closed. OnShown must run first: it
 * reads the root form and callback from the navigation parameters, builds the recall form from the
 * server's user-input control, and subscribes to recall status changes. Status updates are
 * dispatched to the UI context. Closed triggers the base submit handling, while any status other
 * than Open shows a busy message. Destroy removes the subscription.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;

public class RecallFormDialogViewModel : BaseSimpleFormDialogViewModel<RecallFormViewModel, IRecallForm>
{
    private readonly IRecallFormFactory _recallFormFactory;

    public RecallFormDialogViewModel(
        ILogger<RecallFormDialogViewModel> logger,
        IRecallFormFactory recallFormFactory,
        IUiContext uiContext)
        : base(logger, uiContext)
    {
        _recallFormFactory = recallFormFactory;
    }
    
    /// <summary>
    /// A null or blank server label falls back to the default Recall text.
    /// </summary>
    public override string SubmitButtonLabel => !string.IsNullOrWhiteSpace(_serverLabel)
        ? _serverLabel
        : WorkflowActionType.Recall.GenerateDefaultLabel();

    protected override UserAction SubmitAction => UserAction.RecallSubmit;

    private IForm _form;
    private Action<WorkflowUpdateRequestProperties> _recallAction;
    private string _serverLabel;

    public override void OnShown(NavigationParameters p)
    {
        // These parameter keys must match the ones used by the code that opens this dialog, or the
        // values come back missing.
        _form = p.Get<IForm>("rootForm");
        _recallAction = p.Get<Action<WorkflowUpdateRequestProperties>>("RecallAction");
        
        var recallForm = CreateRecallForm();
        InitialiseForm(recallForm);
        
        _form.RecallManager.StatusChanged += RecallManagerOnStatusChanged;
        // The current status is applied at once, so a recall already in progress shows busy or
        // finishes immediately.
        RefreshFromStatus(_form.RecallManager.Status);
    }

    protected override RecallFormViewModel CreateSimpleForm(IRecallForm form) =>
        _uiContext.ParameterizedViewModelFactory
            .CreateViewModel<RecallFormViewModel, IRecallForm>(form);

    protected override void OnSubmit()
    {
        _logger.LogInformation("Recalling: {formId}", _form.Id);

        // Only the callback runs here; base.OnSubmit is reached later through RefreshFromStatus,
        // once the recall manager reports Closed.
        _recallAction(Form.ToDto());
    }

    private void RecallManagerOnStatusChanged(object sender, RecallStatusChangedEventArgs args) =>
        _ = _uiContext.DispatchService.InvokeAsync(() => RefreshFromStatus(args.Status));

    private void RefreshFromStatus(RecallStatus status)
    {
        if (status == RecallStatus.Success)
        {
            base.OnSubmit();
        }
        else
        {
            UpdateIsBusyFromStatus(status);
        }
    }
    
    private void UpdateIsBusyFromStatus(RecallStatus newStatus)
    {
        // Every status other than Idle, apart from Success which is handled by the caller, shows
        // the Recalling message; Idle clears it.
        if (newStatus != RecallStatus.Idle)
        {
            BusyIndicator.SetIsBusy(
                busyContentUpper: null,
                busyContentLower: Resources.Records_Recalling);

            return;
        }

        BusyIndicator.ResetIsBusy();
    }

    private IRecallForm CreateRecallForm()
    {
        // The first Recall control is used; if there is none, null is passed to the factory and
        // the button keeps the default label.
        var userInputControl = _form.ServerWorkflowState.Controls.FirstOrDefault(x =>
            x.ControlType == WorkflowControlControlType.Recall);

        // SetProperty raises the change notification under SubmitButtonLabel's name because that
        // computed property reads _serverLabel.
        SetProperty(ref _serverLabel, userInputControl?.ControlLabel, nameof(SubmitButtonLabel));

        return _recallFormFactory.CreateForm(userInputControl);
    }

    public override void Destroy()
    {
        _form.RecallManager.StatusChanged -= RecallManagerOnStatusChanged;
        base.Destroy();
    }
}
