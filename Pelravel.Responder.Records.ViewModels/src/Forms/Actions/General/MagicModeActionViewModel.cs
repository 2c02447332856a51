/*
 * Wraps a form action tied to one completeness stage and gates it on that stage before delegating
 * to the wrapped action. A blocked target stage shows the required message. A Required target
 * while Complete is still blocked asks before going on. Otherwise magic mode closes and the base
 * action runs.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Records.ViewModels.Forms.Util;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Records.ViewModels.Navigation;

namespace Pelravel.Responder.Records.ViewModels.Forms.Actions.General
{
    public class MagicModeActionViewModel
        : BaseWrappedActionViewModel<IMagicModeWorkflowAction>, IMagicModeCompleteAction
    {
        private CompletenessStage _currentMagicModeStage;

        public MagicModeActionViewModel(
            ILogger<MagicModeActionViewModel> logger,
            IUiContext context,
            IFormActionViewModelFactory factory) : base(logger, context, factory)
        {
        }

        /// <summary>
        /// Hidden while magic mode is already on this action's own stage.
        /// </summary>
        public override bool IsVisible => _currentMagicModeStage != FormAction.CompletenessStage && base.IsVisible;

        protected override void Execute()
        {
            if (Form.BlockedStages.HasFlag(FormAction.CompletenessStage))
            {
                Context.ShowRequiredMagicModeMessage(this, FormAction, FormAction.CompletenessStage, Form.Id);
                return;
            }

            // Example: target Required, Required not blocked, Complete blocked → the incomplete
            // message, with DoNextAction as the continuation.
            if (FormAction.CompletenessStage == CompletenessStage.Required && Form.BlockedStages.HasFlag(CompletenessStage.Complete))
            {
                Context.ShowIncompleteMagicModeMessage(this, FormAction, Form.Id, DoNextAction);
                return;
            }

            DoNextAction();
        }

        private void DoNextAction()
        {
            // Magic mode is closed before the wrapped action runs.
            Context.RequestCloseMagicMode(Form.Id);

            base.Execute();
        }

        public void MagicModeChanged(CompletenessStage completenessStage)
        {
            _currentMagicModeStage = completenessStage;
            // Re-raises state so IsVisible uses the new stage.
            RaiseStatePropertyChanges();
        }

        ActionCommand IMagicModeCompleteAction.Command => Command;
    }
}
