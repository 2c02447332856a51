/*
 * Drives the issue, reissue and view receipt actions for one victim field and reports whether each
 * action is available. Initialise binds to the field's victim receipt workflow and its owning
 * form, and attaches handlers only when the workflow exists, applies, and the root node is a form.
 * Those handlers and MagicModeChanged refresh the label and command availability; workflow and
 * form events are first queued onto the UI dispatcher. Issuing goes to the issue step when the
 * workflow allows it, and otherwise closes the wizard and shows the incomplete-form message. An
 * already issued receipt asks for confirmation first, and Destroy detaches the handlers.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.ViewModels.Navigation;
using VictimReceiptState = Pelravel.Responder.Core.DataModel.Services.Form.Entity.VictimReceiptState;

namespace Pelravel.Responder.Records.ViewModels.Forms.Entity;

public class VictimReceiptWorkflowViewModel
    : ViewModelBase, IVictimReceiptWorkflowViewModel, IMagicModeCompleteAction
{
    private readonly IUiContext _uiContext;
    private IVictimReceiptWorkflow? _victimReceiptWorkflow;
    private ActionCommand? _magicModeCompleteCommand;
    private ActionCommand? _viewVictimReceiptCommand;
    private ActionCommand? _issueReceiptCheckedCommand;
    private ICompositeField? _field;
    private IForm? _form;
    /// <summary>
    /// Holds the last stage passed to MagicModeChanged; while it equals Complete, the issue actions
    /// are unavailable.
    /// </summary>
    private CompletenessStage _completenessStage;

    public VictimReceiptWorkflowViewModel(IUiContext uiContext)
    {
        _uiContext = uiContext;
    }

    public void Initialise(ICompositeField field)
    {
        _field = field;
        _form = _field.RootNode as IForm;
        _victimReceiptWorkflow = field.EntityWorkflow?.VictimReceipt;
        // On this early return the fields stay set but no handlers are attached, so availability
        // is only recomputed through MagicModeChanged.
        if (_victimReceiptWorkflow is null or { VictimReceiptState: VictimReceiptState.NotApplicable } ||
            _form is null)
        {
            return;
        }

        _form.Workflow.WorkflowStateChanged += FormWorkflowOnStateChanged;
        _victimReceiptWorkflow.StateChanged += VictimReceiptWorkflowOnStateChanged;
        _victimReceiptWorkflow.CanIssueChanged += VictimReceiptWorkflowOnCanIssueChanged;
    }

    /// <summary>
    /// Any state other than Issued, including a missing workflow, shows the plain issue text.
    /// </summary>
    public string Label => _victimReceiptWorkflow?.VictimReceiptState == VictimReceiptState.Issued
        ? Core.DataModel.ViewModels.Properties.Resources.DataModel_ReIssueVictimReceipt
        : Core.DataModel.ViewModels.Properties.Resources.DataModel_IssueVictimReceipt;

    /// <summary>
    /// All three conditions must hold. For example, stage Complete hides issuing whatever the
    /// receipt state, while an Incomplete receipt on an editable form at any other stage shows it.
    /// </summary>
    public bool IsIssueAvailable =>
        _completenessStage != CompletenessStage.Complete &&
        !_form!.IsReadOnly() &&
        CanHaveReceipt;

    public bool IsViewAvailable => IsVictimIssued();

    public void MagicModeChanged(CompletenessStage completenessStage)
    {
        _completenessStage = completenessStage;
        RaisePropertyChanged(nameof(IsIssueAvailable));
        RaiseCommandChanges();
    }

    private bool CanHaveReceipt =>
        _victimReceiptWorkflow?.VictimReceiptState is VictimReceiptState.Incomplete or VictimReceiptState.Issued;

    object IMagicModeCompleteAction.Label => Label;
    /// <summary>
    /// Shares IsIssueAvailable with IssueVictimReceiptCommand but goes straight to
    /// IssueOrMagicMode, without the reissue confirmation.
    /// </summary>
    public ActionCommand Command =>
        _magicModeCompleteCommand ??= new ActionCommand(IssueOrMagicMode, () => IsIssueAvailable);

    public ICommand IssueVictimReceiptCommand => _issueReceiptCheckedCommand ??=
        new ActionCommand(IssueReceiptChecked, () => IsIssueAvailable);

    public ICommand ViewReceiptCommand =>
        _viewVictimReceiptCommand ??= new ActionCommand(ViewVictimReceipt, () => IsViewAvailable);

    private void IssueReceiptChecked()
    {
        // An issued receipt needs confirmation first; the dialog's reissue button then calls
        // IssueOrMagicMode.
        if (IsVictimIssued())
        {
            ShowReissueWarningDialog();
            return;
        }

        IssueOrMagicMode();
    }

    private void IssueOrMagicMode()
    {
        // CanIssueVictimReceipt compares with true, so a missing workflow falls through to
        // MagicMode.
        if (CanIssueVictimReceipt())
        {
            StartIssueFlow();
            return;
        }

        EnterMagicMode();
    }

    private void StartIssueFlow()
    {
        _uiContext.NavigateNextVictimIssueViewModel(_field);
    }

    private void EnterMagicMode()
    {
        // The wizard is closed before the message is shown, and this object is passed along as the
        // IMagicModeCompleteAction.
        _uiContext.DialogService.CloseWizard();
        _uiContext.ShowIncompleteForVictimReceiptMessage(_form?.Id, this);
    }

    private void ViewVictimReceipt()
    {
        // The same condition as the command's CanExecute, checked again when the command runs.
        if (!IsViewAvailable)
        {
            return;
        }

        _uiContext.NavigateViewVictimReceipt(new LastReceiptVictimReceiptData(_field), true);
    }

    private bool IsVictimIssued() => _victimReceiptWorkflow?.VictimReceiptState == VictimReceiptState.Issued;

    private bool CanIssueVictimReceipt() => _victimReceiptWorkflow?.CanIssueVictimReceipt == true;

    private void VictimReceiptWorkflowOnStateChanged(object? sender, EventArgs e)
    {
        // A state change can alter the label, issue availability and view availability, so all
        // three are raised along with the command changes.
        Dispatch(() =>
        {
            RaisePropertyChanged(nameof(IsIssueAvailable));
            RaisePropertyChanged(nameof(Label));
            RaisePropertyChanged(nameof(IsViewAvailable));
            RaiseCommandChanges();
        });
    }

    private void VictimReceiptWorkflowOnCanIssueChanged(object? sender, EventArgs e)
    {
        // Only the commands' CanExecute is queried again here.
        Dispatch(RaiseCommandChanges);
    }

    private void FormWorkflowOnStateChanged(object? sender, EventArgs e)
    {
        Dispatch(RaiseCommandChanges);
    }

    private void RaiseCommandChanges()
    {
        // Commands are created lazily, so any that have not yet been read are skipped.
        _magicModeCompleteCommand?.RaiseCanExecuteChanged();
        _viewVictimReceiptCommand?.RaiseCanExecuteChanged();
        _issueReceiptCheckedCommand?.RaiseCanExecuteChanged();
    }

    /// <summary>
    /// The returned task is not awaited, and the action runs later on the UI dispatcher.
    /// </summary>
    private void Dispatch(Action action) => _uiContext.DispatchService.InvokeAsync(action);

    private void ShowReissueWarningDialog()
    {
        var reIssue = new MessageDialogButton(
            Core.DataModel.ViewModels.Properties.Resources.DataModel_ReIssueVictimReceipt, IssueOrMagicMode,
            MessageButtonStyle.CallToActionButton);
        // The cancel button is given no action.
        var cancel = MessageDialogButton.CancelButton(Core.DataModel.ViewModels.Properties.Resources.DataModel_Cancel,
            null);

        _uiContext.DialogService.ShowMessage(
            Core.DataModel.ViewModels.Properties.Resources.DataModel_ReIssueVictimReceipt,
            Core.DataModel.ViewModels.Properties.Resources.DataModel_ReIssueVictimReceiptMessage,
            new[] { reIssue, cancel });
    }

    public void Destroy()
    {
        // Mirrors Initialise; removing a handler that was never attached leaves the event
        // unchanged.
        if (_victimReceiptWorkflow != null)
        {
            _victimReceiptWorkflow.StateChanged -= VictimReceiptWorkflowOnStateChanged;
            _victimReceiptWorkflow.CanIssueChanged -= VictimReceiptWorkflowOnCanIssueChanged;
        }

        if (_form != null)
        {
            _form.Workflow.WorkflowStateChanged -= FormWorkflowOnStateChanged;
        }
    }
}
