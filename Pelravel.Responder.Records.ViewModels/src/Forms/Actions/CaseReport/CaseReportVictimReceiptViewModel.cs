/*
 * Drives the victim receipt action for a case report. Before a receipt is printed, it is a main
 * button labelled for one or several receipts, based on how many victim workflows the form has.
 * Once printed, it moves to the hamburger menu as a reissue option, and running it shows a red
 * confirmation first. Execute stops with an incomplete message while the Minimum stage is blocked.
 * The computed Label and IsVisible are re-announced through Dispatch when state or magic mode
 * changes.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow.CaseReport;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Records.ViewModels.Navigation;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions.CaseReport
{
    public class CaseReportVictimReceiptViewModel
        : BaseFormActionViewModel<ICaseReportAction>, IMagicModeCompleteAction
    {
        private CompletenessStage _magicModeStage;

        public CaseReportVictimReceiptViewModel(ILogger<CaseReportVictimReceiptViewModel> logger, IUiContext context)
            : base(logger, context, "")
        {
        }

        /// <summary>
        /// Hidden only when the magic mode stage equals Minimum exactly, and otherwise defers to
        /// the base visibility.
        /// </summary>
        public override bool IsVisible => _magicModeStage != CompletenessStage.Minimum && base.IsVisible;

        public override FormActionDisplayType DisplayType => FormAction.FormVictimReceiptState == CaseReportReceiptState.Printed
            ? FormActionDisplayType.Hamburger
            : FormActionDisplayType.MainButton;

        /// <summary>
        /// Example: not yet printed with two victim workflows gives the plural "issue receipts"
        /// text; exactly one gives the singular.
        /// </summary>
        public override object Label => FormAction.FormVictimReceiptState == CaseReportReceiptState.Printed
            ? Resources.DataModel_ReIssueVictimReceipt
            : Form.VictimEntityWorkflows().Count == 1
                ? Resources.DataModel_IssueVictimReceipt
                : Resources.DataModel_IssueVictimReceipts;

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            _magicModeStage = completenessStage;

            // Only IsVisible depends on the stage, so only it is raised.
            Dispatch(() => RaisePropertyChanged(nameof(IsVisible)));
        }

        /// <summary>
        /// Label is computed from receipt state, so it must be re-announced whenever the base
        /// raises state changes.
        /// </summary>
        protected override void RaiseStatePropertyChanges()
        {
            base.RaiseStatePropertyChanges();
            Dispatch(() => RaisePropertyChanged(nameof(Label)));
        }

        protected override void Execute()
        {
            // A blocked Minimum stage stops here, before any receipt navigation.
            if (Form.BlockedStages.HasFlag(CompletenessStage.Minimum))
            {
                ShowIncompleteMessage();
                return;
            }

            NavigateVictimReceipt();
        }

        private void ShowIncompleteMessage()
        {
			Context.ShowIncompleteForVictimReceiptMessage(Form.Id, this);
        }

        private void NavigateVictimReceipt()
        {
            // An already printed receipt needs explicit confirmation before it is issued again.
            if (FormAction.FormVictimReceiptState == CaseReportReceiptState.Printed)
            {
                ShowReissueWarningDialog();
                return;
            }

            NavigateIssue();
        }

        private void NavigateIssue()
        {
			Context.NavigateChooseVictimOrIssueViewModel(Form);
        }

        private void ShowReissueWarningDialog()
        {
            // The red reissue button leads to NavigateIssue, the same destination used for a first
            // issue.
            var buttons = new MessageDialogButton[]
            {
                new MessageDialogButton(Resources.DataModel_ReIssueVictimReceipt, NavigateIssue, MessageButtonStyle.Red),
                MessageDialogButton.CancelButton(Resources.DataModel_Cancel)
            };

            Context.DialogService.ShowMessage(Resources.DataModel_ReIssueVictimReceipt, Resources.DataModel_ReIssueVictimReceiptMessage, buttons);
        }

        ActionCommand IMagicModeCompleteAction.Command => Command;
    }
}
