/*
 * Extension methods that open form views, wizard steps and dialogs. Each one builds a
 * NavigationParameters set and passes it to the navigation service, the wizard dialog helpers or
 * the dialog service. The string keys are what the target view models receive, so a key's spelling
 * must match what that target reads. Region navigations are awaited. Wizard helpers return the
 * wizard task, and the dialog-service methods return void. The victim-receipt helpers chain
 * together: choose a victim unless there is exactly one, then choose an email, then a telephone,
 * then issue the receipt. The magic-mode helpers publish messages instead of navigating.
 */
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Forms;
using Pelravel.Responder.App.ViewModels.Records.Forms.Entity;
using Pelravel.Responder.App.ViewModels.Records.Forms.Printing;
using Pelravel.Responder.App.ViewModels.Records.Forms.Workflow.Submission;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.NavigationDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.ViewModels.Records.Navigation;

/// <summary>
/// Navigation helpers for forms and their dialogs and wizards.
/// </summary>
public static class FormsNavigationExtensions
{
    /// <summary>
    /// Runs the shared main-navigation step for the region first. Unless resetRegion is false, it
    /// then resets the region root when that root isn't a FullFormManagingViewModel, and only after
    /// that does it navigate; sectionId may stay null.
    /// </summary>
    public static async Task NavigateFormExpandedViewAsync(this INavigationService navigationService, IForm form, string regionName = RegionNames.WorkspaceRegion, string sectionId = null, bool resetRegion = true)
    {
        await SharedNavigationExtensions.NavigateMainIfInWorkspaceAsync(navigationService, regionName);
        if (resetRegion)
        {
            SharedNavigationExtensions.ResetRegionRootIfNotOfType<FullFormManagingViewModel>(navigationService, regionName);
        }

        // The expanded view always sends presence info, review always sends false, and read-only
        // leaves the choice to the caller.
        NavigationParameters parameters = new NavigationParameters
        {
            ["form"] = form,
            ["sectionId"] = sectionId,
            ["SendPresenceInfo"] = true
        };
        await navigationService.NavigateAsync<FullFormManagingViewModel>(regionName, parameters);
    }

    public static void ShowFormExpandedDialog(this IUiContext uiContext, IForm form)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["form"] = form,
            ["SendPresenceInfo"] = true
        };
        // Uses the same form and presence keys as the region version but opens in the fixed dialog
        // region named here, with no section id and no reset step.
        NavigationDialogExtensions.NavigateInDialog<FullFormManagingViewModel>(uiContext, "WorkspaceItemDialogRegion", parameters);
    }

    public static async Task NavigateFormReviewAsync(this INavigationService navigationService, IForm form, string regionName)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["form"] = form,
            ["SendPresenceInfo"] = false
        };
        await navigationService.NavigateAsync<FormReviewViewModel>(regionName, parameters);
    }

    public static async Task NavigateFormDevReviewAsync(this INavigationService navigationService, IForm form, string regionName)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["form"] = form
        };
        // Only the form is passed; there is no presence key at all.
        await navigationService.NavigateAsync<FormDevReviewViewModel>(regionName, parameters);
    }

    public static async Task NavigateFormReadOnlyAsync(this INavigationService navigationService, IForm form, bool sendPresenceInfo, string regionName, IReadonlyFormConfig readonlyFormConfig = null)
    {
        // A null readonlyFormConfig is still added, as a ReadonlyFormConfigOverride entry whose
        // value is null.
        NavigationParameters parameters = new NavigationParameters
        {
            ["form"] = form,
            ["SendPresenceInfo"] = sendPresenceInfo,
            ["ReadonlyFormConfigOverride"] = readonlyFormConfig
        };
        await navigationService.NavigateAsync<FormReadOnlyViewModel>(regionName, parameters);
    }

    public static Task NavigateSelectEntitiesFromFormViewModel(this IUiContext uiContext, IForm form, TargetFormInfo targetFormInfo, Action<IFormImportData> action)
    {
        // The form goes in as the wizard input, and targetFormInfo is passed both whole and by its
        // form name; targetFormInfo must not be null, because FormName is read here.
        NavigationParameters parameters = new NavigationParameters
        {
            ["TargetFormInfo"] = targetFormInfo,
            ["WizardInput"] = form,
            ["WizardTargetFormName"] = targetFormInfo.FormName,
            ["WizardAction"] = action
        };
        return WizardDialogExtensions.NavigateWizardItemAsync<SelectEntitiesFromFormViewModel>(uiContext, parameters);
    }

    public static Task NavigateDisplayCallForServiceViewModel(this IUiContext uiContext, string formId, Action<IForm> action, string ccRmsName)
    {
        // Both public entry points feed the private overload and differ only in the IsPreview
        // value they pass.
        return NavigatePreviewDisplayCallForServiceViewModel(uiContext, formId, action, ccRmsName, false);
    }

    public static Task NavigatePreviewDisplayCallForServiceViewModel(this IUiContext uiContext, string formId, Action<IForm> action, string ccRmsName)
    {
        return NavigatePreviewDisplayCallForServiceViewModel(uiContext, formId, action, ccRmsName, true);
    }

    private static Task NavigatePreviewDisplayCallForServiceViewModel(this IUiContext uiContext, string formId, Action<IForm> action, string ccRmsName, bool isPreview)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["WizardInput"] = formId,
            ["WizardAction"] = action,
            ["ccRmsName"] = ccRmsName,
            ["IsPreview"] = isPreview
        };
        return WizardDialogExtensions.NavigateWizardItemAsync<DisplayCallForServiceViewModel>(uiContext, parameters);
    }

    public static async Task ShowCopyFromDialogAsync(this IUiContext uiContext, IForm targetForm, string parentRegion)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["form"] = targetForm,
            ["ParentRegion"] = parentRegion
        };
        // Awaited here, whereas the other wizard helpers return the wizard task directly.
        await WizardDialogExtensions.NavigateWizardItemAsync<CallForServiceSearchViewModel>(uiContext, parameters);
    }

    public static Task NavigateChooseVictimOrIssueViewModel(this IUiContext uiContext, IForm form)
    {
        IReadOnlyList<ICompositeField> victims = form.VictimEntityFields();
        // With exactly one victim field, the chooser is skipped and that victim goes straight to
        // its next step; zero, two or more victims open ChooseVictimViewModel.
        if (victims.Count != 1)
        {
            return NavigateChooseVictimViewModel(uiContext, form);
        }

        return NavigateNextVictimIssueViewModel(uiContext, victims[0]);
    }

    public static Task NavigateChooseVictimViewModel(this IUiContext uiContext, IForm form)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["form"] = form
        };
        return WizardDialogExtensions.NavigateWizardItemAsync<ChooseVictimViewModel>(uiContext, parameters);
    }

    public static Task NavigateNextVictimIssueViewModel(this IUiContext uiContext, ICompositeField victim)
    {
        VictimReceiptData victimData = new VictimReceiptData(victim);
        return NavigateNextVictimIssueViewModel(uiContext, victimData);
    }

    public static Task NavigateNextVictimIssueViewModel(this IUiContext uiContext, VictimReceiptData victimData)
    {
        // Email choice is checked before telephone choice: data needing both opens the email
        // chooser first. The receipt is issued only when neither choice is required.
        if (victimData.RequiresEmailChoice)
        {
            return NavigateChooseVictimEmailViewModel(uiContext, victimData);
        }

        if (victimData.RequiresTelephoneChoice)
        {
            return NavigateChooseVictimTelephoneViewModel(uiContext, victimData);
        }

        return NavigateIssueVictimReceiptViewModel(uiContext, victimData);
    }

    public static Task NavigateChooseVictimEmailViewModel(this IUiContext uiContext, VictimReceiptData data)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["VictimReceiptData"] = data
        };
        return WizardDialogExtensions.NavigateWizardItemAsync<ChooseVictimEmailViewModel>(uiContext, parameters);
    }

    public static Task NavigateChooseVictimTelephoneViewModel(this IUiContext uiContext, VictimReceiptData data)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["VictimReceiptData"] = data
        };
        return WizardDialogExtensions.NavigateWizardItemAsync<ChooseVictimTelephoneViewModel>(uiContext, parameters);
    }

    public static Task NavigateIssueVictimReceiptViewModel(this IUiContext uiContext, VictimReceiptData data)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["VictimReceiptData"] = data
        };
        return WizardDialogExtensions.NavigateWizardItemAsync<IssueVictimReceiptViewModel>(uiContext, parameters);
    }

    public static Task NavigateViewVictimReceipt(this IUiContext uiContext, IVictimReceiptData data, bool showReissue)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["VictimReceiptData"] = data,
            ["ClosesOnIssue"] = showReissue
        };
        // The wizard is cleared before the receipt view is navigated to; showReissue travels under
        // the ClosesOnIssue key.
        WizardDialogExtensions.ClearWizard(uiContext);
        return WizardDialogExtensions.NavigateWizardItemAsync<ViewVictimReceiptViewModel>(uiContext, parameters);
    }

    public static Task NavigatePrintPreviewViewModel(this IUiContext uiContext, IForm form, IFormAction action = null)
    {
        // action defaults to null and is then passed as a null Action entry.
        NavigationParameters parameters = new NavigationParameters
        {
            ["form"] = form,
            ["Action"] = action
        };
        return WizardDialogExtensions.NavigateWizardItemAsync<FormPrintPreviewViewModel>(uiContext, parameters);
    }

    public static Task ShowDuplicateFormDialog(this IUiContext uiContext, IForm form)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["form"] = form
        };
        return WizardDialogExtensions.NavigateWizardItemAsync<DuplicateFormViewModel>(uiContext, parameters);
    }

    public static void ShowSubmissionFormDialog(this IUiContext uiContext, IForm form, Action<WorkflowUpdateRequestProperties> submitAction)
    {
        // Submission and recall take the form under rootForm rather than form and open through
        // DialogService without returning a task, so callers cannot await the dialog.
        NavigationParameters parameters = new NavigationParameters
        {
            ["rootForm"] = form,
            ["SubmitAction"] = submitAction
        };
        uiContext.DialogService.Show<SubmissionFormDialogViewModel>(parameters);
    }

    public static void ShowRecallFormDialog(this IUiContext uiContext, IForm form, Action<WorkflowUpdateRequestProperties> recallAction)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["rootForm"] = form,
            ["RecallAction"] = recallAction
        };
        uiContext.DialogService.Show<RecallFormDialogViewModel>(parameters);
    }

    public static void OpenFormInformationDialog(this IDialogService dialogService, IForm form)
    {
        NavigationParameters parameters = new NavigationParameters
        {
            ["form"] = form
        };
        dialogService.Show<FormInfoDialogViewModel>(parameters);
    }

    public static void RequestOpenMagicMode(this IUiContext context, string formId, CompletenessStage nextStage, IMagicModeCompleteAction completeAction)
    {
        // Opening and closing magic mode only publishes a message through the messenger; these
        // methods do not wait for any subscriber to act.
        context.Messenger.Publish(MagicModeRequestMessage.RequestOpen(formId, nextStage, completeAction));
    }

    public static void RequestCloseMagicMode(this IUiContext context, string formId, bool keepOnlineValidationActive = false)
    {
        // keepOnlineValidationActive is false unless the caller asks otherwise, and it is carried
        // in the close request.
        context.Messenger.Publish(MagicModeRequestMessage.RequestClose(formId, keepOnlineValidationActive));
    }
}
