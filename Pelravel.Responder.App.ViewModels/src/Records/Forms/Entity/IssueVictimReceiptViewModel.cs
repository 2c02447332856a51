/*
 * Wizard step that issues a receipt to a victim. On navigation it reads the receipt data passed
 * in, closes magic mode for the victim's form, and builds a child view model over the same data.
 * The issue command is enabled only while both the victim's receipt workflow and the child view
 * model report that they can issue, and a change event from either one refreshes the command.
 * Issuing hands the data to the workflow and then navigates to the receipt view.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity;

public class IssueVictimReceiptViewModel : BaseWizardItemViewModel
{
    private ActionCommandBase? _issueCommand;
    private ICompositeField? _victim;
    private IVictimReceiptWorkflow? _victimReceipt;
    private VictimReceiptDataViewModel? _victimReceiptDataViewModel;
    private VictimReceiptData? _victimReceiptData;

    public IssueVictimReceiptViewModel(ILogger<IssueVictimReceiptViewModel> logger, IUiContext uiContext) :
        base(logger, uiContext)
    {
    }

    public override bool IsPublicFacing => true;

    public VictimReceiptDataViewModel? VictimReceiptDataViewModel
    {
        get => _victimReceiptDataViewModel;
        private set => SetProperty(ref _victimReceiptDataViewModel, value);
    }

    /// <summary>
    /// The command is created lazily and cached, so RaiseCommandChanges refreshes the same instance
    /// the view binds to; before first access that refresh does nothing.
    /// </summary>
    public ICommand IssueCommand =>
        _issueCommand ??= CreateCommand(UserAction.IssueVictimReceipt, Issue, CanIssue);

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // A VictimReceiptData is expected under this key, and every later field derives from its
        // Victim.
        _victimReceiptData = p.Get<VictimReceiptData>("VictimReceiptData");
        _victim = _victimReceiptData.Victim;
        _victimReceipt = _victim.EntityWorkflow.VictimReceipt;

        // The request carries the id of the form that holds the victim field, or null when no form
        // is found.
        _uiContext.Messenger.Publish(
            MagicModeRequestMessage.RequestClose(_victim.GetFormFromField()?.Id));

        Title = Records.Properties.Resources.Records_VictimIssueTitle;
        Subtitle = _victim.GetItemTitle();

        VictimReceiptDataViewModel =
            _uiContext.ParameterizedViewModelFactory.CreateViewModel<VictimReceiptDataViewModel, VictimReceiptData>(
                _victimReceiptData);

        // Destroy undoes both subscriptions, so it assumes this navigation has already run.
        _victimReceipt.CanIssueChanged += VictimReceiptOnCanIssueChanged;
        _victimReceiptDataViewModel.CanIssueChanged += VictimReceiptDataViewModelOnCanIssueChanged;

        // Sets the initial enabled state now that both sources exist.
        RaiseCommandChanges();
    }

    private void VictimReceiptDataViewModelOnCanIssueChanged(object? sender, EventArgs e)
    {
        // The refresh is routed through the dispatch service, so CanExecuteChanged is raised
        // there.
        _uiContext.DispatchService.InvokeAsync(RaiseCommandChanges);
    }

    private void VictimReceiptOnCanIssueChanged(object? sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(RaiseCommandChanges);
    }

    private void RaiseCommandChanges()
    {
        _issueCommand?.RaiseCanExecuteChanged();
    }

    private bool CanIssue()
    {
        // Both the workflow and the data view model must allow issuing; either one alone keeps the
        // command disabled.
        return _victimReceipt!.CanIssueVictimReceipt &&
               _victimReceiptDataViewModel!.CanIssue;
    }

    private void Issue()
    {
        // The receipt is issued first, and then the receipt view is opened with the same data.
        _victimReceipt!.IssueVictimReceipt(_victimReceiptData!);
        _uiContext.NavigateViewVictimReceipt(_victimReceiptData!, false);
    }

    public override void Destroy()
    {
        _victimReceipt!.CanIssueChanged -= VictimReceiptOnCanIssueChanged;
        _victimReceiptDataViewModel!.CanIssueChanged -= VictimReceiptDataViewModelOnCanIssueChanged;

        VictimReceiptDataViewModel!.Destroy();
    }
}
