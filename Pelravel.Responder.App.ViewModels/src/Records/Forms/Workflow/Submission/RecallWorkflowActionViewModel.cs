/*
 * Handles the recall action button. It first makes sure the form is shown expanded, then either
 * opens the recall dialog or falls back to the base execution. Initialize must be called before
 * use, since it supplies Form and subscribes to the recall manager. That subscription refreshes
 * the button's properties whenever recall status changes, and Destroy removes it.
 */
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow.Submission;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;

public class RecallWorkflowActionViewModel : WorkflowActionViewModel<IRecallWorkflowAction>
{
    public RecallWorkflowActionViewModel(ILogger<RecallWorkflowActionViewModel> logger, IUiContext context)
        : base(logger, context)
    {
        Icon = "IconUndo";
    }

    public override void Initialize(
        IForm form,
        IRecallWorkflowAction formAction,
        INavigationContext navigationContext)
    {
        base.Initialize(form, formAction, navigationContext);
        Form.RecallManager.StatusChanged += RecallManagerOnStatusChanged;
    }

    protected override void Execute()
    {
        HandleRecallActionAsync();
    }

    private async Task HandleRecallActionAsync()
    {
        // If form is currently displayed as a compact preview
        // open the form in the region first.
        if (!NavigationContext.Region.ContainsViewModelOfType<IFormViewModel>())
        {
            // This action occured from compact view,
            // must open light touch form expanded
            await _uiContext.NavigationService.NavigateFormExpandedViewAsync(Form, NavigationContext.Region.Name);
        }
        
        // The comparison with true treats a null FormAction as not permitting a comment, which
        // sends control to the base execution.
        if (FormAction?.IsCommentPermitted == true)
            Context.ShowRecallFormDialog(Form, Recall);
        else
            base.Execute();
    }

    /// <summary>
    /// The recall dialog invokes this with the properties it collected, forwarding them to the
    /// workflow action.
    /// </summary>
    private void Recall(WorkflowUpdateRequestProperties properties) =>
        FormAction.Recall(properties);

    private void RecallManagerOnStatusChanged(object sender, RecallStatusChangedEventArgs args)
    {
        RefreshProperties();
    }

    public override void Destroy()
    {
        Form.RecallManager.StatusChanged -= RecallManagerOnStatusChanged;
        base.Destroy();
    }
}
