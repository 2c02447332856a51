using System.Collections.Generic;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.ViewModels.Forms.Workflow;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms.Util;

/// <summary>
/// Provides extension methods on <see cref="IUiContext"/> for common dialog flows.
/// </summary>
public static class UiContextExtensions
{
    /// <summary>
    /// Shows a dialog prompting the user that a form is incomplete and offering to navigate to magic mode.
    /// </summary>
    /// <param name="context">UI context providing dialog service.</param>
    /// <param name="magicModeCompleteAction">Optional completion callback to be executed by magic mode.</param>
    /// <param name="formAction">Workflow action producing the required message.</param>
    /// <param name="completenessStage">Completeness stage producing the required message.</param>
    /// <param name="formId">Target form identifier to open in magic mode.</param>
    public static void ShowRequiredMagicModeMessage(this IUiContext context, IMagicModeCompleteAction magicModeCompleteAction,
        IFormAction formAction, CompletenessStage completenessStage,
        string formId)
    {
        IEnumerable<MessageDialogButton> buttons = new List<MessageDialogButton>
        {
            MessageDialogButton.DefaultButton(Resources.Records_GoToRequired, () =>
            {
                context.RequestOpenMagicMode(formId, completenessStage, magicModeCompleteAction);
            }),
            MessageDialogButton.CancelButton(Resources.Notes_CancelBtn)
        };

        var message = formAction.GenerateRequiredMessage() ?? completenessStage.GeneratedRequiredMessage();

        context.DialogService.ShowMessage(Resources.Records_IncompleteTitle, message, buttons);
    }

    /// <summary>
    /// Shows a dialog when incomplete action is detected, offering to proceed or go to magic mode.
    /// </summary>
    /// <param name="context">UI context providing dialog service.</param>
    /// <param name="magicModeCompleteAction">Optional completion callback that will be executed by magic mode.</param>
    /// <param name="formAction">Workflow action producing the incomplete message.</param>
    /// <param name="formId">Target form identifier to open in magic mode.</param>
    /// <param name="doNextAction">The next action to perform if the user chooses to continue.</param>
    public static void ShowIncompleteMagicModeMessage(this IUiContext context, IMagicModeCompleteAction magicModeCompleteAction,
        IFormAction formAction, string formId, System.Action doNextAction)
    {
        IEnumerable<MessageDialogButton> buttons = new List<MessageDialogButton>
        {
            MessageDialogButton.DefaultButton(Resources.Records_Continue, doNextAction),
            MessageDialogButton.SecondaryButton(Resources.Records_GoToIncomplete, () =>
            {
                context.RequestOpenMagicMode(formId, CompletenessStage.Share, magicModeCompleteAction);
            })
        };

        context.DialogService.ShowMessage(Resources.Records_IncompleteTitle, formAction.GenerateIncompleteMessage(), buttons);
    }
}
