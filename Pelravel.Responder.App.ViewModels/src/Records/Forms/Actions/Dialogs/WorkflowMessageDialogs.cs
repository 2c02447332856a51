/*
 * Extension methods on the UI context that choose and show the dialog a blocked form workflow
 * needs. A submit spec, when given, is routed by its mode and type. Required modes show a blocking
 * dialog whose only way forward is error review. Optional modes at the submit stage also offer
 * to finish in the records system through the caller's action. Without a spec, required calls fall
 * back to a stage-specific blocking message and optional calls go the optional offline way. Review
 * buttons open magic mode at a chosen stage.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Forms.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header.Workflow.Submit;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;
using System.Collections.Generic;
using Pelravel.Responder.Core.DataModel.ViewModels.Navigation;
using DataModelResources = Pelravel.Responder.Core.DataModel.ViewModels.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Records.Forms.Actions.Dialogs;

public static class WorkflowMessageDialogs
{
    /// <summary>
    /// Without a spec, the stage-blocking dialog offers only review and cancel, so doNextAction and
    /// cancelAction are not used on that path.
    /// </summary>
    public static void ShowRequiredMagicModeMessage(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, ISubmitSpec? submitSpec,
        CompletenessStage blockedStage, string formId, Action doNextAction, Action? cancelAction = null)
    {
        if (submitSpec is not null)
        {
            context.ShowMagicModeMessageUsingSpec(
                magicModeCompleteAction, submitSpec, blockedStage, formId, doNextAction, cancelAction);
        }
        else
        {
            context.ShowBlockStageMessage(formId, magicModeCompleteAction, blockedStage);
        }
    }

    /// <summary>
    /// Differs from the required variant only when no spec is given. It then treats the request as
    /// optional offline, so the caller's actions can still be offered.
    /// </summary>
    public static void ShowOptionalMagicModeMessage(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, ISubmitSpec? submitSpec,
        CompletenessStage blockedStage, string formId, Action doNextAction, Action? cancelAction = null)
    {
        if (submitSpec is not null)
        {
            context.ShowMagicModeMessageUsingSpec(
                magicModeCompleteAction, submitSpec, blockedStage, formId, doNextAction, cancelAction);
        }
        else
        {
            context.ShowOptionalOfflineMessage(magicModeCompleteAction, blockedStage, formId, doNextAction, cancelAction);
        }
    }

    public static void ShowMagicModeMessageUsingSpec(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, ISubmitSpec submitSpec,
        CompletenessStage blockedStage, string formId, Action doNextAction, Action? cancelAction = null)
    {
        // Each case needs both mode and type to match. Any combination that matches no case falls
        // through to the stage-blocking message below. Example: Mode Optional, Type Online and
        // blockedStage Submit go to ShowOptionalOnlineMessage and then to the finish, review and
        // cancel dialog.
        switch (submitSpec.Mode)
        {
            case SubmitMode.Required when submitSpec.Type == SubmitType.Offline:
                // The required paths never receive doNextAction or cancelAction.
                context.ShowRequiredOfflineMessage(magicModeCompleteAction, blockedStage, formId);
                return;
            case SubmitMode.Optional when submitSpec.Type == SubmitType.Offline:
                context.ShowOptionalOfflineMessage(magicModeCompleteAction, blockedStage, formId, doNextAction,
                    cancelAction);
                return;
            case SubmitMode.Required when submitSpec.Type == SubmitType.Online:
                context.ShowRequiredOnlineMessage(magicModeCompleteAction, blockedStage, formId);
                return;
            case SubmitMode.Optional when submitSpec.Type == SubmitType.Online:
                context.ShowOptionalOnlineMessage(magicModeCompleteAction, blockedStage, formId, doNextAction,
                    cancelAction);
                return;
        }

        context.ShowBlockStageMessage(formId, magicModeCompleteAction, blockedStage);
    }

    /// <summary>
    /// Shows the same dialog as ShowRequiredOnlineMessage; offline and online are separate entry
    /// points only.
    /// </summary>
    public static void ShowRequiredOfflineMessage(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, CompletenessStage blockedStage, string formId)
    {
        context.ShowBlockSubmitRequiredMessage(magicModeCompleteAction, blockedStage, formId);
    }

    public static void ShowOptionalOfflineMessage(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, CompletenessStage blockedStage, string formId,
        Action doNextAction, Action? cancelAction = null)
    {
        // Continuing is offered only when the submit stage is the blocked one. Any other stage
        // blocks completion and offers review as the only way forward.
        if (blockedStage == CompletenessStage.Submit)
        {
            context.ShowBlockSubmitOptionalMessage(magicModeCompleteAction, formId,
                doNextAction, cancelAction);
        }
        else
        {
            context.ShowBlockCompleteMessage(magicModeCompleteAction, blockedStage, formId);
        }
    }

    public static void ShowRequiredOnlineMessage(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, CompletenessStage blockedStage, string formId)
    {
        context.ShowBlockSubmitRequiredMessage(magicModeCompleteAction, blockedStage, formId);
    }

    /// <summary>
    /// Routes the same way as the optional offline variant. The dialog that waits for the live
    /// online check is shown by ShowOptionalOnlineMagicModeMessage.
    /// </summary>
    public static void ShowOptionalOnlineMessage(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, CompletenessStage blockedStage, string formId,
        Action doNextAction, Action? cancelAction = null)
    {
        if (blockedStage == CompletenessStage.Submit)
        {
            context.ShowBlockSubmitOptionalMessage(magicModeCompleteAction, formId,
                doNextAction, cancelAction);
        }
        else
        {
            context.ShowBlockCompleteMessage(magicModeCompleteAction, blockedStage, formId);
        }
    }

    public static void ShowBlockCompleteMessage(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, CompletenessStage blockedStage, string formId)
    {
        // Review opens magic mode at the blocked stage. The cancel button is given only a label.
        IEnumerable<MessageDialogButton> buttons =
        [
            MessageDialogButton.DefaultButton(Resources.Records_ReviewValidationErrors, () =>
                context.RequestOpenMagicMode(formId, blockedStage, magicModeCompleteAction)),
            MessageDialogButton.CancelButton(Resources.Records_Cancel)
        ];
        context.DialogService.ShowMessage(Resources.Records_ValidationErrors, Resources.Records_BlockCompleteTxt,
            buttons);
    }

    public static void ShowBlockSubmitRequiredMessage(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, CompletenessStage blockedStage, string formId)
    {
        // Same buttons as the block-complete dialog; only the body text differs, to say that
        // submitting is required.
        IEnumerable<MessageDialogButton> buttons =
        [
            MessageDialogButton.DefaultButton(Resources.Records_ReviewValidationErrors, () =>
                context.RequestOpenMagicMode(formId, blockedStage, magicModeCompleteAction)),
            MessageDialogButton.CancelButton(Resources.Records_Cancel)
        ];
        context.DialogService.ShowMessage(Resources.Records_ValidationErrors,
            Resources.Records_BlockSubmitRequiredTxt, buttons);
    }

    /// <summary>
    /// Review here always opens at the submit stage, whatever stage was blocked. cancelAction is
    /// passed through to the cancel button and may be null.
    /// </summary>
    public static void ShowBlockSubmitOptionalMessage(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, string formId, Action doNextAction, Action? cancelAction = null)
    {
        // Finishing in the records system runs the caller's next step directly, without any
        // review.
        IEnumerable<MessageDialogButton> buttons =
        [
            MessageDialogButton.DefaultButton(Resources.Records_FinishInRms, doNextAction),
            MessageDialogButton.SecondaryButton(Resources.Records_ReviewValidationErrors, () =>
                context.RequestOpenMagicMode(formId, CompletenessStage.Submit, magicModeCompleteAction)),
            MessageDialogButton.CancelButton(Resources.Records_Cancel, cancelAction)
        ];
        context.DialogService.ShowMessage(Resources.Records_ValidationErrors,
            Resources.Records_BlockSubmitOptionalTxt, buttons);
    }

    public static void ShowBlockIssueVictimReceiptMessage(this IUiContext context, string formId,
        IMagicModeCompleteAction completeAction)
    {
        // Review opens magic mode at the issue stage, whatever stage the form is at.
        IEnumerable<MessageDialogButton> buttons =
        [
            MessageDialogButton.DefaultButton(Resources.Records_ReviewValidationErrors, () =>
                context.RequestOpenMagicMode(formId, CompletenessStage.Issue, completeAction)),
            MessageDialogButton.CancelButton(Resources.Notes_CancelBtn)
        ];
        context
            .DialogService.ShowMessage(Resources.Records_ValidationErrors,
            Resources.Records_BlockIssueVictimReceiptTxt, buttons);
    }

    public static void ShowBlockStageMessage(this IUiContext context, string formId,
        IMagicModeCompleteAction completeAction, CompletenessStage blockedStage)
    {
        IEnumerable<MessageDialogButton> buttons =
        [
            MessageDialogButton.DefaultButton(Resources.Records_ReviewValidationErrors, () =>
                context.RequestOpenMagicMode(formId, blockedStage, completeAction)),
            MessageDialogButton.CancelButton(Resources.Notes_CancelBtn)
        ];

        // The body text is generated from the blocked stage, unlike the fixed texts of the other
        // blocking dialogs.
        var messageBody = blockedStage.GenerateRequiredMessage();

        context.DialogService.ShowMessage(Resources.Records_ValidationErrors, messageBody, buttons);
    }

    public static void ShowOptionalOnlineMagicModeMessage(this IUiContext context,
        IMagicModeCompleteAction magicModeCompleteAction, IForm form, Action doNextAction)
    {
        // OptionalOnlineMessageViewModel.OnShown reads these keys back, so both sides must use the
        // same names. CompleteAction opens review at the submit stage using the form's Id.
        var parameters = new NavigationParameters
        {
            ["form"] = form,
            ["ContinueAction"] = doNextAction,
            ["CompleteAction"] = new Action(()
                => context.RequestOpenMagicMode(form.Id, CompletenessStage.Submit, magicModeCompleteAction))
        };
        // Unlike the other methods, this shows a dialog view model that keeps checking online
        // instead of a fixed message.
        context.DialogService.Show<OptionalOnlineMessageViewModel>(parameters);
    }

    public static void ShowReissueVictimReceiptMessage(this IUiContext context, Action navigateIssueAction)
    {
        // Uses the data-model resources, and only this primary button runs navigateIssueAction.
        var ok = new MessageDialogButton(DataModelResources.DataModel_ReIssueVictimReceipt, navigateIssueAction,
            MessageButtonStyle.Primary);
        var cancel = MessageDialogButton.CancelButton(DataModelResources.DataModel_Cancel);
        context.DialogService.ShowMessage(DataModelResources.DataModel_ReIssueVictimReceipt,
            DataModelResources.DataModel_ReIssueVictimReceiptMessage, [ok, cancel]);
    }
}
