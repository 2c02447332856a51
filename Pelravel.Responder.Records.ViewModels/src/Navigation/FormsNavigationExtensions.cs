/*
 * Extension methods that open form screens. Region helpers on INavigationService fill a
 * NavigationParameters dictionary and navigate a view model into WorkspaceRegion. Wizard helpers
 * on IUiContext build parameters the same way and hand them to NavigateWizardItemAsync. Dialog and
 * message helpers go through the dialog service or publish on the messenger. The victim receipt
 * helpers chain together, each picking the next wizard step from the form's victims and the
 * receipt data.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Config;
using Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body.Mode;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Messages;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.ViewModels.Forms;
using Pelravel.Responder.Records.ViewModels.Forms.Entity;
using Pelravel.Responder.Records.ViewModels.Forms.Printing;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.ViewModels.Properties;

using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;

namespace Pelravel.Responder.Records.ViewModels.Navigation;

public static class FormsNavigationExtensions
{

    #region Regular Forms

    /// <summary>
    /// Brings up the main view in MainRegion first, then opens the form in WorkspaceRegion. When
    /// resetRegion is true, the region is checked against the expanded view type and then the
    /// read-only view type. Each check sends the region to its root when the view current at that
    /// moment is not of that type. Cancelled or complete forms open read-only with state monitoring
    /// on, and any other state opens the editor at sectionId.
    /// </summary>
    public static async Task NavigateFormExpandedViewAsync(this INavigationService navigationService, IForm form, string? sectionId = null, bool resetRegion = true)
    {
        await navigationService.NavigateMainAsync();

        if (resetRegion)
        {
            navigationService.ResetRegionRootIfNotOfType<FormExpandedViewModel>("WorkspaceRegion");
            navigationService.ResetRegionRootIfNotOfType<FormReadOnlyViewModel>("WorkspaceRegion");
        }
        
        if (form.MetaData.FormState.IsCancelledOrComplete())
        {
            await navigationService.NavigateFormReadOnlyAsync(form, true);
        }
        else
        {
            await navigationService.NavigateFormEditAsync(form, sectionId);
        }
    }

    /// <summary>
    /// Only navigates WorkspaceRegion; unlike NavigateFormExpandedViewAsync, it neither shows the
    /// main view nor resets the region. A null sectionId is still stored under its key.
    /// </summary>
    public static async Task NavigateFormEditAsync(this INavigationService navigationService, IForm form, string? sectionId = null)
    {
        var navigationParameters = new NavigationParameters()
        {
            ["form"] = form,
            ["sectionId"] = sectionId
        };
        await navigationService.NavigateAsync<FormExpandedViewModel>("WorkspaceRegion", navigationParameters);
    }

    /// <summary>
    /// The review screen is always asked to monitor form state, whereas the read-only screen lets
    /// the caller choose.
    /// </summary>
    public static async Task NavigateFormReviewAsync(this INavigationService navigationService, IForm form)
    {
        var navigationParameters = new NavigationParameters()
        {
            ["form"] = form,
            ["MonitorFormState"] = true
        };
        await navigationService.NavigateAsync<FormReviewViewModel>("WorkspaceRegion", navigationParameters);
    }

    public static async Task NavigateFormDevReviewAsync(this INavigationService navigationService, IForm form)
    {
        var navigationParameters = new NavigationParameters()
        {
            ["form"] = form
        };
        await navigationService.NavigateAsync<FormDevReviewViewModel>("WorkspaceRegion", navigationParameters);
    }

    /// <summary>
    /// The ReadonlyFormConfigOverride key is set even when readonlyFormConfig is left at its null
    /// default.
    /// </summary>
    public static async Task NavigateFormReadOnlyAsync(this INavigationService navigationService, IForm form,
        bool monitorFormState, IReadonlyFormConfig? readonlyFormConfig = null)
    {
        var navigationParameters = new NavigationParameters()
        {
            ["form"] = form,
            ["MonitorFormState"] = monitorFormState,
            ["ReadonlyFormConfigOverride"] = readonlyFormConfig
        };
        await navigationService.NavigateAsync<FormReadOnlyViewModel>("WorkspaceRegion", navigationParameters);
    }

    #endregion


    #region Wizard Items

    /// <summary>
    /// The source form is the wizard input, targetFormName may be null, and the callback receives
    /// the chosen IFormCopyEntityData.
    /// </summary>
    public static Task NavigateSelectEntitiesFromFormViewModel(this IUiContext uiContext, IForm form, string? targetFormName, Action<IFormCopyEntityData> action)
    {
        var navigationParameters = new NavigationParameters
        {
            ["WizardInput"] = form,
            ["WizardTargetFormName"] = targetFormName,
            ["WizardAction"] = action
        };
        return uiContext.NavigateWizardItemAsync<SelectEntitiesFromFormViewModel>(navigationParameters);
    }

    /// <summary>
    /// Both public entry points share the private overload below and differ only in the IsPreview
    /// flag: false here, true in the preview variant.
    /// </summary>
    public static Task NavigateDisplayCallForServiceViewModel(this IUiContext uiContext, string formId, Action<IForm?> action, string formCategory)
    {
        return uiContext.NavigatePreviewDisplayCallForServiceViewModel(formId, action, formCategory, false);
    }

    public static Task NavigatePreviewDisplayCallForServiceViewModel(this IUiContext uiContext, string formId, Action<IForm?> action, string formCategory)
    {
        return uiContext.NavigatePreviewDisplayCallForServiceViewModel(formId, action, formCategory, isPreview: true);
    }

    /// <summary>
    /// Passes a form id rather than a form as WizardInput, together with the category and a
    /// callback that receives an IForm or null.
    /// </summary>
    private static Task NavigatePreviewDisplayCallForServiceViewModel(this IUiContext uiContext, string? formId, Action<IForm?> action, string formCategory, bool isPreview)
    {
        var navigationParameters = new NavigationParameters
        {
            ["WizardInput"] = formId,
            ["WizardAction"] = action,
            ["FormCategory"] = formCategory,
            ["IsPreview"] = isPreview
        };
        return uiContext.NavigateWizardItemAsync<DisplayCallForServiceViewModel>(navigationParameters);
    }

    /// <summary>
    /// Opens the call-for-service search as a wizard step, with the form being copied into under
    /// the form key.
    /// </summary>
    public static async Task ShowCopyFromDialogAsync(this IUiContext uiContext, IForm targetForm)
    {
        var navigationParameters = new NavigationParameters()
        {
            ["form"] = targetForm
        };
        await uiContext.NavigateWizardItemAsync<CallForServiceSearchViewModel>(navigationParameters);
    }

    /// <summary>
    /// Skips the chooser when the form has exactly one victim entity field and goes straight to
    /// that victim's next step. With zero victims, or two or more (say three), the user goes to
    /// ChooseVictimViewModel instead.
    /// </summary>
    public static Task NavigateChooseVictimOrIssueViewModel(this IUiContext uiContext, IForm form)
    {
        var victimEntityFields = form.VictimEntityFields();

        if (victimEntityFields.Count != 1)
        {
            return uiContext.NavigateChooseVictimViewModel(form);
        }

        return uiContext.NavigateNextVictimIssueViewModel(victimEntityFields[0]);
    }

    public static Task NavigateChooseVictimViewModel(this IUiContext uiContext, IForm form)
    {
        var navigationParameters = new NavigationParameters
        {
            ["form"] = form
        };
        return uiContext.NavigateWizardItemAsync<ChooseVictimViewModel>(navigationParameters);
    }

    /// <summary>
    /// Wraps the victim field in VictimReceiptData and continues with the overload below.
    /// </summary>
    public static Task NavigateNextVictimIssueViewModel(this IUiContext uiContext, ICompositeField victim)
    {
        var victimData = new VictimReceiptData(victim);

        return uiContext.NavigateNextVictimIssueViewModel(victimData);
    }

    /// <summary>
    /// Picks the next step in a fixed order: email choice, then telephone choice, then issuing the
    /// receipt. When both choices are required, the email step comes first.
    /// </summary>
    public static Task NavigateNextVictimIssueViewModel(this IUiContext uiContext, VictimReceiptData victimData)
    {
        if (victimData.RequiresEmailChoice)
        {
            return uiContext.NavigateChooseVictimEmailViewModel(victimData);
        }

        if (victimData.RequiresTelephoneChoice)
        {
            return uiContext.NavigateChooseVictimTelephoneViewModel(victimData);
        }

        return uiContext.NavigateIssueVictimReceiptViewModel(victimData);
    }

    public static Task NavigateChooseVictimEmailViewModel(this IUiContext uiContext, VictimReceiptData data)
    {
        var navigationParameters = new NavigationParameters
        {
            ["VictimReceiptData"] = data
        };
        return uiContext.NavigateWizardItemAsync<ChooseVictimEmailViewModel>(navigationParameters);
    }

    public static Task NavigateChooseVictimTelephoneViewModel(this IUiContext uiContext, VictimReceiptData data)
    {
        var navigationParameters = new NavigationParameters
        {
            ["VictimReceiptData"] = data
        };
        return uiContext.NavigateWizardItemAsync<ChooseVictimTelephoneViewModel>(navigationParameters);
    }

    public static Task NavigateIssueVictimReceiptViewModel(this IUiContext uiContext, VictimReceiptData data)
    {
        var navigationParameters = new NavigationParameters
        {
            ["VictimReceiptData"] = data
        };
        return uiContext.NavigateWizardItemAsync<IssueVictimReceiptViewModel>(navigationParameters);
    }

    /// <summary>
    /// data may be null and is passed on as given. showReissue goes under the ClosesOnIssue key,
    /// and the wizard is cleared before the receipt view is navigated to.
    /// </summary>
    public static Task NavigateViewVictimReceipt(this IUiContext uiContext, IVictimReceiptData? data, bool showReissue)
    {
        var navigationParameters = new NavigationParameters
        {
            ["VictimReceiptData"] = data,
            ["ClosesOnIssue"] = showReissue
        };
        uiContext.ClearWizard();
        return uiContext.NavigateWizardItemAsync<ViewVictimReceiptViewModel>(navigationParameters);
    }

    /// <summary>
    /// action and errorMessage are optional, and their keys are set even when they are null.
    /// </summary>
    public static Task NavigatePrintPreviewViewModel(this IUiContext uiContext, IForm form, IFormAction? action = null, string? errorMessage = null)
    {
        var navigationParameters = new NavigationParameters
        {
            ["form"] = form,
            ["Action"] = action,
            ["ErrorMessage"] = errorMessage
        };
        return uiContext.NavigateWizardItemAsync<FormPrintPreviewViewModel>(navigationParameters);
    }

    /// <summary>
    /// Shown as a wizard item, not through the dialog service, with the form under the form key.
    /// </summary>
    public static Task ShowDuplicateFormDialog(this IUiContext uiContext, IForm form)
    {
        var navigationParameters = new NavigationParameters
        {
            ["form"] = form
        };
        return uiContext.NavigateWizardItemAsync<DuplicateFormViewModel>(navigationParameters);
    }

    #endregion


    #region Dialogs

    /// <summary>
    /// Goes through the dialog service rather than the wizard, and the method itself is
    /// synchronous.
    /// </summary>
    public static void OpenFormInformationDialog(this IDialogService dialogService, IForm form)
    {
        var navigationParameters = new NavigationParameters
        {
            ["form"] = form
        };
        dialogService.Show<FormInfoDialogViewModel>(navigationParameters);
    }

    #endregion


    #region Custom Messages

    /// <summary>
    /// Offers two buttons. The default button publishes a request to open magic mode on this form
    /// at the Victims stage, carrying completeAction. The cancel button has no action attached.
    /// </summary>
    public static void ShowIncompleteForVictimReceiptMessage(this IUiContext context, string formId, IMagicModeCompleteAction completeAction)
    {
        var dialogButtons = new List<MessageDialogButton>()
        {
            MessageDialogButton.DefaultButton(Resources.Records_GoToRequired, () => context.RequestOpenMagicMode(formId, CompletenessStage.Victims, completeAction)),
            MessageDialogButton.CancelButton(Resources.Notes_CancelBtn)
        };

        context.DialogService.ShowMessage(Resources.Records_BlockedVictimReceiptTitle, Resources.Records_BlockedVictimReceiptDescription, dialogButtons);
    }

    /// <summary>
    /// Builds the open request through the message factory and publishes it; subscribers handle it,
    /// and nothing is awaited here.
    /// </summary>
    public static void RequestOpenMagicMode(this IUiContext context, string formId, CompletenessStage nextStage, IMagicModeCompleteAction completeAction)
    {
        var request = MagicModeRequestMessage.RequestOpen(formId, nextStage, completeAction);
        context.Messenger.Publish(request);
    }

    /// <summary>
    /// A close request carries only the form id.
    /// </summary>
    public static void RequestCloseMagicMode(this IUiContext context, string formId)
    {
        var request = MagicModeRequestMessage.RequestClose(formId);
        context.Messenger.Publish(request);
    }

    #endregion
}
