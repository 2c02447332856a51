/*
 * Drives the main Issue button for a citation. Execute tries three branches in order. A blocked
 * Minimum stage shows the required-fields message. A printable action closes magic mode and opens
 * print preview. Otherwise an executable action closes magic mode and runs directly. Any exception
 * raised along the way is swallowed and shown as an error toast.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Records.ViewModels.Forms.Util;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow.Citation;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions.Citation
{
    public class CitationIssueWorkflowViewModel
        : BaseFormActionViewModel<ICitationIssueWorkflowAction>, IMagicModeCompleteAction
    {
        private CompletenessStage _magicModeStage;

        public CitationIssueWorkflowViewModel(
            ILogger<CitationIssueWorkflowViewModel> logger,
            IUiContext context) : base(logger, context, "Issue")
        {
        }

        public override FormActionDisplayType DisplayType => FormActionDisplayType.MainButton;

        protected override bool CanExecute()
        {
            // The command stays enabled; Execute decides what happens.
            return true;
        }

        /// <summary>
        /// Any magic mode stage that includes the Minimum flag hides the button.
        /// </summary>
        public override bool IsVisible => !_magicModeStage.HasFlag(CompletenessStage.Minimum);

        protected override void Execute()
        {
            // The catch covers dialog, navigation and execution alike, so every failure shows the
            // same citation-issue error.
            try
            {
                if (Form.BlockedStages.HasFlag(CompletenessStage.Minimum))
                {
                    Context.ShowRequiredMagicModeMessage(this, FormAction, CompletenessStage.Minimum, Form.Id);
                }
                else if (FormAction.CanPrint)
                {
                    Context.RequestCloseMagicMode(Form.Id);
                    // The error text is passed along with the navigation, for the print preview to
                    // use.
                    Context.NavigatePrintPreviewViewModel(Form, FormAction, Resources.Records_ErrorCitationIssue);
                }
                else if (FormAction.CanExecute())
                {
                    Context.RequestCloseMagicMode(Form.Id);
                    FormAction.Execute();
                }
            }
            catch
            {
                Context.ToastNotificationService.ShowError(Resources.Records_ErrorCitationIssue);
            }
        }

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            _magicModeStage = completenessStage;
            // Re-raises the state properties so IsVisible reflects the new stage.
            RaiseStatePropertyChanges();
        }

        ActionCommand IMagicModeCompleteAction.Command => Command;
    }
}
