/*
 * Opens entity-lookup wizard steps and dialogs by packing arguments into NavigationParameters
 * under fixed string keys. Each parameter set goes either to IUiContext.NavigateWizardItemAsync,
 * where the generic interface type picks the step, or to IDialogService.Show or ShowMessage.
 * Receivers read the same keys back. For example, SignatureFieldDialogViewModel.OnShown reads
 * Field, Callback and DisallowEmptySignature as OpenSignatureFieldDialog sets them, so renaming a
 * key breaks that dialog. Callbacks are only stored or attached to buttons. PopulateForm is the
 * exception: it writes data into a form and closes the wizard.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Properties;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Navigation;

public static class NavigationExtensions
{
    /// <summary>
    /// This targets the with-history query step, while the simple and barcode variants target
    /// IEntityQueryViewModel.
    /// </summary>
    public static void OpenEntityQueryDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData>? setEntityCallback = null)
    {
        NavigationParameters navigationParameters = new NavigationParameters
        {
            ["EntityData"] = entityData,
            ["EntityCallback"] = setEntityCallback
        };
        // The returned task is discarded, so this method returns before the step is shown, and
        // navigation failures do not reach the caller.
        uiContext.NavigateWizardItemAsync<IEntityQueryWithHistoryViewModel>(navigationParameters);
    }

    public static void OpenSimpleEntityQueryDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData>? setEntityCallback = null, object? tag = null)
    {
        // This uses the same keys as OpenEntityQueryDialog plus DialogTag, which may be null.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            ["EntityData"] = entityData,
            ["EntityCallback"] = setEntityCallback,
            ["DialogTag"] = tag
        };
        uiContext.NavigateWizardItemAsync<IEntityQueryViewModel>(navigationParameters);
    }

    public static void OpenEntityQueryBarcodeDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData>? setEntityCallback)
    {
        // This opens the same step as OpenSimpleEntityQueryDialog but adds no DialogTag entry.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            ["EntityData"] = entityData,
            ["EntityCallback"] = setEntityCallback
        };
        uiContext.NavigateWizardItemAsync<IEntityQueryViewModel>(navigationParameters);
    }

    public static void OpenEntitySearchResultsDialog(this IUiContext uiContext, IEntityData entityData, IEntitySearch entitySearch, Action<IEntityData>? setEntityCallback)
    {
        // The search that produced the results travels under EntitySearch for the results step.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            ["EntityData"] = entityData,
            ["EntitySearch"] = entitySearch,
            ["EntityCallback"] = setEntityCallback
        };
        uiContext.NavigateWizardItemAsync<IEntitySearchResultsViewModel>(navigationParameters);
    }

    public static void OpenEntityScanDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData> setEntityCallback)
    {
        NavigationParameters navigationParameters = new NavigationParameters
        {
            ["EntityData"] = entityData,
            ["EntityCallback"] = setEntityCallback
        };
        uiContext.NavigateWizardItemAsync<IEntityBarcodeScanViewModel>(navigationParameters);
    }

    public static void NavigateEntityScanResultDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData>? setEntityCallback, string barcodeData)
    {
        // The scanned text goes under EntityBarcodeData, and no tag is forwarded to the result
        // step.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            ["EntityData"] = entityData,
            ["EntityCallback"] = setEntityCallback,
            ["EntityBarcodeData"] = barcodeData
        };
        uiContext.NavigateWizardItemAsync<IEntityBarcodeScanResultViewModel>(navigationParameters);
    }

    public static void OpenViewRecordDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData>? setEntityCallback)
    {
        // This uses the same two keys as the scan dialog for a retrieval step, so both readers
        // share the Action<IEntityData> contract for EntityCallback.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            ["EntityData"] = entityData,
            ["EntityCallback"] = setEntityCallback
        };
        uiContext.NavigateWizardItemAsync<IEntitySearchResultRetrievalViewModel>(navigationParameters);
    }

    public static void OpenListItemDeleteDialog(this IDialogService dialogService, ListFieldItemViewModel vm)
    {
        // This is shown directly through the dialog service rather than the wizard, with the list
        // item view model under Field.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            ["Field"] = vm
        };
        dialogService.Show<ListFieldItemDeleteDialogViewModel>(navigationParameters);
    }

    public static void OpenSignatureFieldDialog(this IDialogService dialogService, ISignatureField field, Action? callback = null, bool disallowEmptySignature = false)
    {
        // These keys match the ones SignatureFieldDialogViewModel.OnShown reads, and
        // DisallowEmptySignature is always a concrete bool.
        NavigationParameters navigationParameters = new NavigationParameters
        {
            ["Field"] = field,
            ["Callback"] = callback,
            ["DisallowEmptySignature"] = disallowEmptySignature
        };
        dialogService.Show<SignatureFieldDialogViewModel>(navigationParameters);
    }

    public static void PopulateForm(this IUiContext uiContext, IEntityFormCopyService copyService, Func<string?> targetFormIdSource, IFormCopyEntityData copyData)
    {
        // The target id is read first and may be null; it is passed to SetEntityData as it stands.
        string? formId = targetFormIdSource.Invoke();
        copyService.SetEntityData(formId, copyData);
        // Closing comes last, so an exception from SetEntityData leaves the wizard open.
        uiContext.DialogService.CloseWizard();
    }

    public static void PopulateForm(this IUiContext uiContext, IEntityFormCopyService copyService, Func<string?> targetFormIdSource, IEntityData copyData)
    {
        string? formId = targetFormIdSource.Invoke();
        copyService.SetEntityData(formId, copyData);
        uiContext.DialogService.CloseWizard();
    }

    /// <summary>
    /// This is the only wizard helper here that returns its task, so callers can await the step
    /// being shown.
    /// </summary>
    public static Task NavigateSelectExistingFormAsync(this IUiContext uiContext, ExistingFormFilter filter, Action<EntityExistingFormResult> completeAction)
    {
        NavigationParameters navigationParameters = new NavigationParameters
        {
            ["WizardInput"] = filter,
            ["WizardAction"] = completeAction
        };
        return uiContext.NavigateWizardItemAsync<IExistingFormSelectorViewModel>(navigationParameters);
    }

    public static void ShowEntityCopyConflictDialog(this IDialogService dialogService, Action copyWithOverwriteAction, Action cancelAction, MasterEntity masterEntity, IEntitySink sink)
    {
        // The label is lower-cased invariantly so it reads mid-sentence; for example, a label of
        // "Vehicle" becomes "vehicle" in both title and message.
        string entityLabel = masterEntity.ToSingleSuffixLabel().ToLowerInvariant();
        string title = string.Format(Resources.DataModel_CopyConflictTitle, entityLabel);
        string message = string.Format(Resources.DataModel_CopyConflictMessage, entityLabel);
        IEnumerable<MessageDialogButton> buttons = CreateCopyConflictButtons(copyWithOverwriteAction, cancelAction);
        dialogService.ShowMessage(title, message, buttons, MessageDialogIcon.Error);
    }

    public static void ShowEntityListCopyConflictDialog(this IDialogService dialogService, Action copyWithOverwriteAction, Action cancelAction, MasterEntity masterEntity, IEntitySink sink)
    {
        // The list variant uses ToLabel and the list resource strings but is otherwise the same as
        // the single-entity dialog.
        string entityLabel = masterEntity.ToLabel().ToLowerInvariant();
        string title = string.Format(Resources.DataModel_CopyConflictTitleList, entityLabel);
        string message = string.Format(Resources.DataModel_CopyConflictMessageList, entityLabel);
        IEnumerable<MessageDialogButton> buttons = CreateCopyConflictButtons(copyWithOverwriteAction, cancelAction);
        dialogService.ShowMessage(title, message, buttons, MessageDialogIcon.Error);
    }

    /// <summary>
    /// As an iterator, this builds fresh buttons on each enumeration. It yields Cancel first,
    /// running cancelAction, and then the default Replace button, running the overwrite action.
    /// </summary>
    private static IEnumerable<MessageDialogButton> CreateCopyConflictButtons(Action copyWithOverwriteAction, Action cancelAction)
    {
        yield return MessageDialogButton.CancelButton(InfrastructureResources.Infrastructure_Cancel, cancelAction);
        yield return MessageDialogButton.DefaultButton(InfrastructureResources.Infrastructure_Replace, copyWithOverwriteAction);
    }
}
