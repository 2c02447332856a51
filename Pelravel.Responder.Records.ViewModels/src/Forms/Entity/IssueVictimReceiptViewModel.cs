/*
 * Final step of the victim-receipt wizard: it shows the receipt details for a victim and issues
 * the receipt. On navigation it reads the shared receipt data, takes the victim's receipt
 * workflow, asks magic mode to close, and builds a details view model from the same data. Both the
 * workflow and the details raise CanIssueChanged. Each event re-evaluates the Issue command
 * through the dispatch service. Issuing calls the workflow and then navigates to the receipt view.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public class IssueVictimReceiptViewModel : BaseWizardItemViewModel
{
    private readonly IUiContext _uiContext;
    private ActionCommand _issueCommand;

    private ICompositeField _victim;
    private IVictimReceiptWorkflow _victimReceipt;
    private VictimReceiptDataViewModel _victimReceiptDataViewModel;
    private VictimReceiptData _victimReceiptData;

    public IssueVictimReceiptViewModel(IUiContext uiContext)
    {
        _uiContext = uiContext;
    }

    public override bool IsPublicFacing => true;

    public VictimReceiptDataViewModel VictimReceiptDataViewModel
    {
        get => _victimReceiptDataViewModel;
        private set => SetProperty(ref _victimReceiptDataViewModel, value);
    }

    /// <summary>
    /// The command is created on first access. It is enabled only while CanIssue holds.
    /// </summary>
    public ActionCommand IssueCommand => _issueCommand ??= new ActionCommand(Issue, CanIssue);

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        _victimReceiptData = p.Get<VictimReceiptData>("VictimReceiptData");
        _victim = _victimReceiptData.Victim;
        // The victim's entity workflow must provide a VictimReceipt, because every later step uses
        // _victimReceipt without a null check.
        _victimReceipt = _victim.EntityWorkflow.VictimReceipt;

        var victimForm = _victim.GetFormFromField();
        _uiContext.Messenger.Publish(MagicModeRequestMessage.RequestClose(victimForm?.Id));

        Title = Resources.Records_VictimIssueTitle;
        Subtitle = _victim.GetItemTitle();

        // The details view model receives the same VictimReceiptData instance that Issue later
        // passes to the workflow.
        VictimReceiptDataViewModel = _uiContext.ParameterizedViewModelFactory.CreateViewModel<VictimReceiptDataViewModel, VictimReceiptData>(_victimReceiptData);

        _victimReceipt.CanIssueChanged += VictimReceiptOnCanIssueChanged;
        _victimReceiptDataViewModel.CanIssueChanged += VictimReceiptDataViewModelOnCanIssueChanged;
        // Raising once after subscribing brings the command up to date with the current state.
        // This is a no-op while the command has not been created yet.
        RaiseCommandChanges();
    }

    private void VictimReceiptDataViewModelOnCanIssueChanged(object sender, EventArgs e)
    {
        // Re-evaluation is posted through the dispatch service rather than run inline inside the
        // event handler.
        _uiContext.DispatchService.InvokeAsync(RaiseCommandChanges);
    }

    private void VictimReceiptOnCanIssueChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(RaiseCommandChanges);
    }

    private void RaiseCommandChanges()
    {
        _issueCommand?.RaiseCanExecuteChanged();
    }

    private bool CanIssue()
    {
        // Issuing needs both conditions: the workflow must allow a receipt, and the entered
        // details must be complete enough to issue.
        return _victimReceipt.CanIssueVictimReceipt && _victimReceiptDataViewModel.CanIssue;
    }

    private void Issue()
    {
        // Navigation happens only after the issue call returns. If issuing throws, the user stays
        // on this step.
        _victimReceipt.IssueVictimReceipt(_victimReceiptData);

        _uiContext.NavigateViewVictimReceipt(_victimReceiptData);
    }

    public override void Destroy()
    {
        // Both handlers are detached, because an event publisher keeps a reference to each
        // subscriber and would otherwise keep this view model alive.
        _victimReceipt.CanIssueChanged -= VictimReceiptOnCanIssueChanged;
        _victimReceiptDataViewModel.CanIssueChanged -= VictimReceiptDataViewModelOnCanIssueChanged;

        VictimReceiptDataViewModel.Destroy();
    }
}
