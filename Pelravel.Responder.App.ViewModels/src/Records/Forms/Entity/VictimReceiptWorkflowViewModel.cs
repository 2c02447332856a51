/*
 * Drives the issue, reissue and view receipt buttons for one victim field. Initialise binds to the
 * field's receipt workflow and its root form, and subscribes to their events only when a receipt
 * applies. Those events are queued through the dispatch service to refresh Label, availability and
 * each command's CanExecute. Issuing first shows a reissue warning if a receipt already exists,
 * and its confirmation callback runs IssueOrMagicMode. IssueOrMagicMode navigates to the issue
 * flow when the workflow allows it, or else closes the wizard and shows a block message. Destroy
 * removes the subscriptions.
 */
using System;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Dialogs;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Entity
{
    public class VictimReceiptWorkflowViewModel : BaseLoggingViewModel, IVictimReceiptWorkflowViewModel
    {
        /// <summary>
        /// Null when the field has no entity workflow or no receipt workflow, which is why every
        /// reader uses null-conditional access.
        /// </summary>
        private IVictimReceiptWorkflow _victimReceiptWorkflow;

        private ActionCommandBase _magicModeCompleteCommand;

        private ICompositeField _field;
        private IForm _form;
        /// <summary>
        /// Holds the enum's default value until the first MagicModeChanged call.
        /// </summary>
        private CompletenessStage _completenessStage;

        private ActionCommandBase _viewVictimReceiptCommand;

        private ActionCommandBase _issueReceiptCheckedCommand;

        public VictimReceiptWorkflowViewModel(ILogger<VictimReceiptWorkflowViewModel> logger,
            IUiContext uiContext)
            : base(logger, uiContext)
        { }

        public void Initialise(ICompositeField field)
        {
            _field = field;

            _form = _field.RootNode as IForm;

            _victimReceiptWorkflow = field.EntityWorkflow?.VictimReceipt;
            
            // Returning early leaves nothing subscribed, and Destroy's later removals of handlers
            // that were never added have no effect.
            if (_victimReceiptWorkflow == null || _victimReceiptWorkflow.VictimReceiptState == VictimReceiptState.NotApplicable || _form == null)
                return;

            _form.Workflow.WorkflowStateChanged += FormWorkflowOnStateChanged;

            _victimReceiptWorkflow.StateChanged += VictimReceiptWorkflowOnStateChanged;
            _victimReceiptWorkflow.CanIssueChanged += VictimReceiptWorkflowOnCanIssueChanged;
        }

        public string Label
        {
            get
            {
                // A null workflow compares unequal to Issued, so the label falls back to the issue
                // text.
                var issued = _victimReceiptWorkflow?.VictimReceiptState == VictimReceiptState.Issued;

                return issued
                    ? Resources.DataModel_ReIssueVictimReceipt
                    : Resources.DataModel_IssueVictimReceipt;
            }
        }

        /// <summary>
        /// Requires all three: the stage is not None, the form is editable, and the state
        /// is NotIssued or Issued. For example, with Issued, a stage other than None and an editable
        /// form, this is true and Label shows the reissue text.
        /// </summary>
        public bool IsIssueAvailable => _completenessStage != CompletenessStage.None &&
                                        !_form.IsReadOnly() &&
                                        CanHaveReceipt;

        public bool IsViewAvailable => IsVictimIssued();

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            // The stage is stored for IsIssueAvailable, which reads it on every evaluation.
            _completenessStage = completenessStage;

            RaisePropertyChanged(nameof(IsIssueAvailable));
            RaiseCommandChanges();
        }

        /// <summary>
        /// NotApplicable and any other state give false, and so does a null workflow.
        /// </summary>
        private bool CanHaveReceipt => _victimReceiptWorkflow?.VictimReceiptState is VictimReceiptState.NotIssued or VictimReceiptState.Issued;

        object IMagicModeCompleteAction.Label => Label;

        /// <summary>
        /// The command is created lazily and cached, and unread commands stay null, so
        /// RaiseCommandChanges uses null-conditional calls. This command calls IssueOrMagicMode
        /// directly and skips the reissue warning that IssueVictimReceiptCommand applies.
        /// </summary>
        public ActionCommandBase Command => _magicModeCompleteCommand ??= CreateCommand(UserAction.IssueMagicModeStartClick, 
                        IssueOrMagicMode, () => IsIssueAvailable)
                    .WithAdditionalScopes(s => s.Form(_form));

        public ICommand IssueVictimReceiptCommand => _issueReceiptCheckedCommand ??= CreateCommand(UserAction.IssueVictimReceiptClick, 
                        IssueReceiptChecked, () => IsIssueAvailable)
                    .WithAdditionalScopes(s => s.Form(_form));


        public ICommand ViewReceiptCommand => _viewVictimReceiptCommand ??= CreateCommand(UserAction.ViewVictimReceiptClick, 
                        ViewVictimReceipt, () => IsViewAvailable)
                    .WithAdditionalScopes(s => s.Form(_form));

        private void IssueReceiptChecked()
        {
            // if our victim is issued, we need to confirm with the user first that they can start over
            if (IsVictimIssued())
            {
                ShowReissueWarningDialog();
                return;
            }

            // victim is not issued, proceed with the issue/magic mode 
            IssueOrMagicMode();
        }

        /// <summary>
        /// CanIssueVictimReceipt is separate from IsIssueAvailable, so the button can be enabled
        /// while the workflow refuses to issue, and a press then shows the block message.
        /// </summary>
        private void IssueOrMagicMode()
        {
            if (CanIssueVictimReceipt())
                StartIssueFlow();
            else
                EnterMagicMode();
        }

        private void StartIssueFlow()
        {
            _uiContext.NavigateNextVictimIssueViewModel(_field);
        }

        private void EnterMagicMode()
        {
            _uiContext.DialogService.CloseWizard();

            WorkflowMessageDialogs.ShowBlockIssueVictimReceiptMessage(_uiContext, _form?.Id, this);
        }

        private void ViewVictimReceipt()
        {
            // Rechecks the state here, because it may have changed after the command's CanExecute
            // was last evaluated.
            if(IsViewAvailable)
                _uiContext.NavigateViewVictimReceipt(new LastReceiptVictimReceiptData(_field), true);
        }

        private bool IsVictimIssued()
        {
            var state = _victimReceiptWorkflow?.VictimReceiptState;

            return state == VictimReceiptState.Issued;
        }

        private bool CanIssueVictimReceipt()
        {
            var state = _victimReceiptWorkflow;

            // Comparing to true maps a null workflow to false.
            return state?.CanIssueVictimReceipt == true;
        }

        private void VictimReceiptWorkflowOnStateChanged(object sender, EventArgs e)
        {
            // InvokeAsync is not awaited, so these notifications run later through the dispatch
            // service, after this handler has returned.
            Dispatch(() =>
            {
                RaisePropertyChanged(nameof(IsIssueAvailable));
                RaisePropertyChanged(nameof(Label));
                RaisePropertyChanged(nameof(IsViewAvailable));
                
                // A state change can affect both issuing and viewing, so all three commands are
                // requeried.
                RaiseCommandChanges();
            });
        }

        private void VictimReceiptWorkflowOnCanIssueChanged(object sender, EventArgs e)
        {
            // A CanIssue change does not alter Label or view availability, so only the commands
            // are requeried.
            Dispatch(RaiseCommandChanges);
        }

        private void FormWorkflowOnStateChanged(object sender, EventArgs e)
        {
            Dispatch(RaiseCommandChanges);
        }

        private void RaiseCommandChanges()
        {
            _magicModeCompleteCommand?.RaiseCanExecuteChanged();
            _viewVictimReceiptCommand?.RaiseCanExecuteChanged();
            _issueReceiptCheckedCommand?.RaiseCanExecuteChanged();
        }

        private void Dispatch(Action action)
        {
            _uiContext.DispatchService.InvokeAsync(action);
        }

        private void ShowReissueWarningDialog()
        {
            // The confirmation callback is IssueOrMagicMode, so confirming skips the issued check
            // and goes straight to issue or block.
            WorkflowMessageDialogs.ShowReissueVictimReceiptMessage(_uiContext, IssueOrMagicMode);
        }

        public void Destroy()
        {
            if (_victimReceiptWorkflow != null)
            {
                _victimReceiptWorkflow.StateChanged -= VictimReceiptWorkflowOnStateChanged;
                _victimReceiptWorkflow.CanIssueChanged -= VictimReceiptWorkflowOnCanIssueChanged;
            }

            if (_form != null)
                _form.Workflow.WorkflowStateChanged -= FormWorkflowOnStateChanged;
        }
    }
}
