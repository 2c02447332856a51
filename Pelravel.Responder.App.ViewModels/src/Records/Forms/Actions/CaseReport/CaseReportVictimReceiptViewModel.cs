/*
 * Issues or reissues victim receipts for a case report. The label and display type come from the
 * action's receipt state and the form's victim workflow count. They are computed in Initialize and
 * computed again inside Dispatch after every property-change pass. Executing first checks whether
 * the Complete stage is blocked. It then either warns before a reissue or goes straight to
 * choosing a victim or issuing, and the warning's continuation is that same navigation. The action
 * is hidden only while the stage is exactly Complete.
 */
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow.CaseReport;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Dialogs;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions.General;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.CaseReport
{
    public class CaseReportVictimReceiptViewModel : BaseFormActionViewModel<ICaseReportReceiptAction>, IMagicModeCompleteAction
    {
        private CompletenessStage _currentMagicModeStage;

        /// <summary>
        /// An empty label is passed because the real label is set in Initialize.
        /// </summary>
        public CaseReportVictimReceiptViewModel(ILogger<CaseReportVictimReceiptViewModel> logger, IUiContext context) :
            base(logger, context, string.Empty)
        {
        }

        /// <summary>
        /// Equality test, so a combined stage value that includes Complete still leaves the action
        /// visible.
        /// </summary>
        public override bool IsVisible => _currentMagicModeStage != CompletenessStage.Complete && base.IsVisible;

        public override void Initialize(IForm form, ICaseReportReceiptAction formAction, INavigationContext navigationContext)
        {
            // The calculations below read Form and FormAction, so base initialization runs first.
            base.Initialize(form, formAction, navigationContext);
            Label = CalculateLabel();
            DisplayType = CalculateDisplayType();
        }

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            _currentMagicModeStage = completenessStage;
            RaisePropertyChanges();
        }

        protected override void RaisePropertyChanges()
        {
            base.RaisePropertyChanges();
            // The label and display type are recalculated after the base has raised its changes,
            // so a stage change or receipt state change reaches the button text and style.
            Dispatch(() => { Label = CalculateLabel();
                DisplayType = CalculateDisplayType(); });
        }

        protected override void Execute()
        {
            var blockedStages = Form.BlockedStages;

            // A blocked Complete stage stops here with a message, and neither the reissue warning
            // nor any navigation happens.
            if (blockedStages.HasFlag(CompletenessStage.Complete))
            {
                ShowIncompleteMessage();
                return;
            }

            NavigateVictimReceipt();
        }

        private void ShowIncompleteMessage()
        {
           WorkflowMessageDialogs.ShowBlockIssueVictimReceiptMessage(Context, Form.Id, this);
        }

        private string CalculateLabel()
        {
            // A previously issued receipt always gets the reissue label, whatever the victim
            // count.
            if (FormAction.FormVictimReceiptState == CaseReportReceiptState.AllReceiptsIssued)
            {
                return Resources.DataModel_ReIssueVictimReceipt;
            }

            // Singular only for exactly one victim workflow: one gives the singular issue label,
            // while zero or three give the plural.
            return Form.VictimEntityWorkflows().Count == 1 ?
                Resources.DataModel_IssueVictimReceipt : Resources.DataModel_IssueVictimReceipts;
        }

        private FormActionDisplayType CalculateDisplayType()
        {
            // Primary styling only in the ReceiptIssuingRequired state; any other state
            // falls back to Secondary.
            return FormAction.FormVictimReceiptState == CaseReportReceiptState.ReceiptIssuingRequired ? FormActionDisplayType.Primary : FormActionDisplayType.Secondary;
        }

        private void NavigateVictimReceipt()
        {
            if (FormAction.FormVictimReceiptState == CaseReportReceiptState.AllReceiptsIssued)
            {
                // A reissue only navigates if the warning dialog invokes the NavigateIssue
                // callback handed to it.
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
            WorkflowMessageDialogs.ShowReissueVictimReceiptMessage(Context, NavigateIssue);
        }

        /// <summary>
        /// Explicit interface member that hands the magic mode host the same Command.
        /// </summary>
        ActionCommandBase? IMagicModeCompleteAction.Command => Command;
    }
}
