/*
 * Opens the app's dialogs and wizard steps by packing each method's arguments into a
 * NavigationParameters dictionary under fixed string keys, then handing it to either
 * IUiContext.NavigateWizardItemAsync, which picks the wizard step by its view-model interface
 * type, or IDialogService.Show or ShowMessage. The receiving view models read those same key
 * strings back, so renaming a key here breaks the dialog that reads it. Callbacks and actions are
 * only stored in the parameters or attached to buttons; the dialogs invoke them later, and no
 * method here calls them itself. The two PopulateForm overloads are the exception: they write
 * copied or imported data into a target form and then close the wizard.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Configuration.Models.Agency;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Body;
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.Services.Form.Field;
using Pelravel.Responder.Core.DataModel.Services.Form.Import;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;

namespace Pelravel.Responder.Core.DataModel.ViewModels.Navigation
{
    /// <summary>
    /// Extension methods to handle navigation of the dialogs
    /// </summary>
    public static class NavigationExtensions
    {
        /// <summary>
        /// Opens the entity query dialog
        /// </summary>
        /// <param name="uiContext">The uiContext</param>
        /// <param name="entityData">Entity data</param>
        /// <param name="setEntityCallback">Set entity callback</param>
        /// <param name="associatedIncidentKey">Associated incident key</param>
        /// <param name="tag">Tag indicating the source of the call</param>
        public static void OpenEntityQueryBarcodeDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData> setEntityCallback, ICadIncidentKey? associatedIncidentKey = null, object? tag = null)
        {
            // Opens the same wizard step with the same parameters as OpenSimpleEntityQueryDialog,
            // except that IsSimpleEntityQuery is set to false.
            OpenEntityQueryDialog(uiContext, entityData, setEntityCallback, false, associatedIncidentKey, tag);
        }

        /// <summary>
        /// Opens the entity query dialog without barcode selected
        /// </summary>
        /// <param name="uiContext">The ui context</param>
        /// <param name="entityData">Entity data</param>
        /// <param name="setEntityCallback">Set entity callback</param>
        /// <param name="associatedIncidentKey">Associated incident key</param>
        /// <param name="tag">Tag indicating the source of the call</param>
        public static void OpenSimpleEntityQueryDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData>? setEntityCallback = null, ICadIncidentKey? associatedIncidentKey = null, object? tag = null)
        {
            OpenEntityQueryDialog(uiContext, entityData, setEntityCallback, true, associatedIncidentKey, tag);
        }

        private static void OpenEntityQueryDialog(IUiContext uiContext, IEntityData entityData, Action<IEntityData>? setEntityCallback, bool isSimpleEntityQuery, ICadIncidentKey? associatedIncidentKey, object? tag)
        {
            // The collection initializer calls Add once per entry whether or not its value is
            // null, so the query view model receives the callback, incident key and tag keys even
            // when the caller left them at their null defaults.
            NavigationParameters parameters = new()
            {
                { "EntityData", entityData },
                { "EntityCallback", setEntityCallback },
                { "IsSimpleEntityQuery", isSimpleEntityQuery },
                { "AssociatedIncidentKey", associatedIncidentKey },
                { "DialogTag", tag }
            };
            // The step is chosen by the interface type argument. The returned task is not returned
            // to the caller, so this method comes back before the navigation has finished.
            uiContext.NavigateWizardItemAsync<IEntityQueryViewModel>(parameters);
        }

        /// <summary>
        /// Opens the entity search results dialog
        /// </summary>
        /// <param name="uiContext">Ui context</param>
        /// <param name="entityData">Entity data</param>
        /// <param name="entitySearch">Entity search</param>
        /// <param name="setEntityCallback">Set entity callback</param>
        public static void OpenEntitySearchResultsDialog(this IUiContext uiContext, IEntityData entityData, IEntitySearch entitySearch, Action<IEntityData> setEntityCallback)
        {
            // This step receives the search that produced the results under EntitySearch. It has
            // no incident key or DialogTag entry, unlike the query and scan dialogs.
            NavigationParameters parameters = new()
            {
                { "EntityData", entityData },
                { "EntitySearch", entitySearch },
                { "EntityCallback", setEntityCallback },
            };
            uiContext.NavigateWizardItemAsync<IEntitySearchResultsViewModel>(parameters);
        }

        /// <summary>
        /// Opens the entity barcode scan dialog
        /// </summary>
        /// <param name="uiContext">Ui context</param>
        /// <param name="entityData">Entity data</param>
        /// <param name="setEntityCallback">Set entity callback</param>
        /// <param name="associatedIncidentKey">Associated incident key</param>
        /// <param name="tag">Tag indicating source of the call</param>
        public static void OpenEntityScanDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData> setEntityCallback, ICadIncidentKey? associatedIncidentKey = null, string? tag = null)
        {
            // The tag is typed string here, while the query and address dialogs accept any object.
            // It is still stored under the same DialogTag key, so readers of that key must handle
            // either kind.
            NavigationParameters parameters = new()
            {
                { "EntityData", entityData },
                { "EntityCallback", setEntityCallback },
                { "AssociatedIncidentKey", associatedIncidentKey },
                { "DialogTag", tag }
            };
            uiContext.NavigateWizardItemAsync<IEntityBarcodeScanViewModel>(parameters);
        }

        /// <summary>
        /// Opens the entity barcode scan result dialog
        /// </summary>
        /// <param name="uiContext">Ui context</param>
        /// <param name="entityData">Entity data</param>
        /// <param name="setEntityCallback">Set entity callback</param>
        /// <param name="barcodeData">Barcode data</param>
        /// <param name="associatedIncidentKey">Associated incident key</param>
        public static void NavigateEntityScanResultDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData> setEntityCallback, string barcodeData, ICadIncidentKey? associatedIncidentKey = null)
        {
            // The scanned text is passed on as EntityBarcodeData for the result step to process.
            // No DialogTag entry is added, so a tag given to the scan dialog does not reach this
            // step through these parameters.
            NavigationParameters parameters = new()
            {
                { "EntityData", entityData },
                { "EntityCallback", setEntityCallback },
                { "EntityBarcodeData", barcodeData },
                { "AssociatedIncidentKey", associatedIncidentKey }
            };
            uiContext.NavigateWizardItemAsync<IEntityBarcodeScanResultViewModel>(parameters);
        }

        /// <summary>
        /// Opens the entity search history dialog
        /// </summary>
        /// <param name="uiContext">Ui context</param>
        /// <param name="entityData">Entity data</param>
        /// <param name="setEntityCallback">Set entity callback</param>
        /// <param name="tag">Tag indicating source of the call</param>
        public static void NavigateEntitySearchHistoryDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData> setEntityCallback, string? tag = null)
        {
            // Only data, callback and tag are passed; the history step gets no associated incident
            // key.
            NavigationParameters parameters = new()
            {
                { "EntityData", entityData },
                { "EntityCallback", setEntityCallback },
                { "DialogTag", tag }
            };
            uiContext.NavigateWizardItemAsync<IEntitySearchHistoryViewModel>(parameters);
        }

        /// <summary>
        /// Opens the entity search result retrieval dialog
        /// </summary>
        /// <param name="uiContext">Ui context</param>
        /// <param name="entityData">Entity data</param>
        /// <param name="setEntityCallback">Set entity callback</param>
        public static void OpenViewRecordDialog(this IUiContext uiContext, IEntityData entityData, Action<IEntityData> setEntityCallback)
        {
            // This uses the same two keys as the search results dialog but targets the retrieval
            // view model, so the callback contract for EntityCallback is shared between them.
            NavigationParameters parameters = new()
            {
                { "EntityData", entityData },
                { "EntityCallback", setEntityCallback },
            };
            uiContext.NavigateWizardItemAsync<IEntitySearchResultRetrievalViewModel>(parameters);
        }

        /// <summary>
        /// Opens the delete item dialog
        /// </summary>
        /// <param name="dialogService">The dialog service</param>
        /// <param name="deleteItemAction">The delete action</param>
        /// <param name="itemLabel">The label for the item to be deleted</param>
        public static void OpenDeleteItemDialog(this IDialogService dialogService, Action deleteItemAction, string itemLabel)
        {
            // The Delete button is the default button and carries the caller's action. The Cancel
            // button is built with no action, so choosing it runs no caller code.
            IEnumerable<MessageDialogButton> buttons = [
                MessageDialogButton.DefaultButton(
                    Properties.Resources.DataModel_Delete,
                    deleteItemAction
                ),
                MessageDialogButton.CancelButton(
                    Properties.Resources.DataModel_Cancel
                )
            ];

            // The item label fills the format placeholder of the resource text; string.Format
            // throws FormatException if that resource refers to an argument index above {0}.
            string description = string.Format(Properties.Resources.DataModel_DeleteItemDescription, itemLabel);
            // No icon argument is passed here, unlike the copy-conflict dialogs, which pass a
            // warning icon.
            dialogService.ShowMessage(
                Properties.Resources.DataModel_DeleteItemTitle,
                description,
                buttons
            );
        }

        /// <summary>
        /// Navigates to delete list item choice dialog
        /// </summary>
        /// <param name="dialogService">The dialog service</param>
        /// <param name="vm">The list item field view model</param>
        public static void OpenListItemChoiceDeleteDialog(this IDialogService dialogService, ListFieldItemViewModel vm)
        {
            // This goes straight through the dialog service rather than the wizard. The list item
            // view model itself is passed under Field for the choice dialog to act on.
            NavigationParameters parameters = new()
            {
                { "Field", vm }
            };

            dialogService.Show<ListItemChoiceDeleteDialogViewModel>(parameters);
        }

        /// <summary>
        /// Opens the signature dialog
        /// </summary>
        /// <param name="dialogService">The dialog service</param>
        /// <param name="field">Signature field to be used in the dialog</param>
        /// <param name="callback">Callback to be executed after signature is answered</param>
        /// <param name="disallowEmptySignature">Flag indicating if the signature can be empty</param>
        public static void OpenSignatureFieldDialog(this IDialogService dialogService, ISignatureField field, Action? callback = null, bool disallowEmptySignature = false)
        {
            // The callback may be null, while DisallowEmptySignature is always a concrete bool,
            // false unless the caller asks for a non-empty signature.
            NavigationParameters parameters = new()
            {
                { "Field", field },
                { "Callback", callback },
                { "DisallowEmptySignature", disallowEmptySignature }
            };

            dialogService.Show<SignatureFieldDialogViewModel>(parameters);
        }

        /// <summary>
        /// Open the address field dialog
        /// </summary>
        /// <param name="uiContext">The ui context</param>
        /// <param name="addressFieldParameter">The address form field dialog parameter</param>
        /// <param name="selectedTabType">The currently selected tab type</param>
        /// <param name="tag">The tag indicating where dialog originating</param>
        public static void OpenAddressFieldDialog(this IUiContext uiContext, AddressFieldDialogParameter addressFieldParameter, Type? selectedTabType = null, object? tag = null)
        {
            // This opens through uiContext.DialogService.Show, so it is a standalone dialog rather
            // than a wizard step. A null selectedTabType is stored as it stands under SelectedTab.
            NavigationParameters parameters = new()
            {
                { "AddressFieldParameters", addressFieldParameter },
                { "SelectedTab", selectedTabType },
                { "DialogTag", tag }
            };
            uiContext.DialogService.Show<AddressFieldDialogViewModel>(parameters);
        }

        /// <summary>
        /// Open the jurisdiction dialog
        /// </summary>
        /// <param name="uiContext">The ui context</param>
        /// <param name="addressFieldParameter">The address form field dialog parameter</param>
        /// <param name="addressFieldValue">The address field value</param>
        /// <param name="tag">The tag indicating where dialog originating</param>
        public static void OpenJurisdictionDialog(this IUiContext uiContext, AddressFieldDialogParameter addressFieldParameter, AddressFieldValueViewModel addressFieldValue, object? tag = null)
        {
            // This passes both the field parameters and the current address value view model, so
            // the jurisdiction dialog works against the same AddressFieldDialogParameter the
            // address dialog uses.
            NavigationParameters parameters = new()
            {
                { "AddressFieldParameters", addressFieldParameter },
                { "AddressValue", addressFieldValue },
                { "DialogTag", tag }
            };
            uiContext.DialogService.Show<AddressFieldJurisdictionDialogViewModel>(parameters);
        }

        /// <summary>
        /// Populate the form with the specified import data.
        /// </summary>
        /// <param name="uiContext">The uiContext</param>
        /// <param name="copyService">The IEntityFormCopyService</param>
        /// <param name="targetFormIdSource">The func to get the target form id</param>
        /// <param name="importData">The import data</param>
        /// <param name="navigationContext">The navigation context</param>
        public static void PopulateForm(this IUiContext uiContext, IEntityFormCopyService copyService, Func<string> targetFormIdSource, IFormImportData importData, INavigationContext navigationContext)
        {
            // The target id is read before ResetToRoot runs, so the func is evaluated against the
            // navigation state as it was when PopulateForm was called.
            string targetFormId = targetFormIdSource();
            // The region is returned to its root before any data is written. This is the only step
            // that distinguishes the import overload from the copy overload.
            navigationContext.Region.ResetToRoot();
            // Hands the import data to the copy service for the form identified by targetFormId.
            copyService.SetEntityData(targetFormId, importData);
            // The wizard is closed last, after the data has been set. If SetEntityData throws, the
            // wizard stays open.
            uiContext.DialogService.CloseWizard();
        }

        /// <summary>
        /// Populate the form with the specified copy data.
        /// </summary>
        /// <param name="uiContext">The uiContext</param>
        /// <param name="copyService">The IEntityFormCopyService</param>
        /// <param name="targetFormIdSource">The func to get the target form id</param>
        /// <param name="copyData">The copy data</param>
        public static void PopulateForm(this IUiContext uiContext, IEntityFormCopyService copyService, Func<string> targetFormIdSource, IEntityData copyData)
        {
            // Unlike the import overload, this one takes no navigation context and does not exit
            // the region to root; it only sets the data and closes the wizard.
            string targetFormId = targetFormIdSource();
            copyService.SetEntityData(targetFormId, copyData);
            // Closing comes after SetEntityData, so an exception from the copy service leaves the
            // wizard open.
            uiContext.DialogService.CloseWizard();
        }

        /// <summary>
        /// Indicates that the next step of the wizard is to select an existing form.
        /// </summary>
        /// <param name="uiContext">The uiContext</param>
        /// <param name="filter">The ExistingFormFilter</param>
        /// <param name="completeAction">The action to be called on complete</param>
        /// <param name="tag">The navigation tag</param>
        public static Task NavigateSelectExistingFormAsync(this IUiContext uiContext, ExistingFormFilter filter, Action<EntityExistingFormResult> completeAction, object? tag = null)
        {
            // The filter and completion action travel under the generic WizardInput and
            // WizardAction keys. The selector step is expected to call completeAction with an
            // EntityExistingFormResult once a form is chosen.
            NavigationParameters parameters = new() {
                { "WizardInput", filter },
                { "WizardAction", completeAction },
                { "DialogTag", tag },
            };

            // This is the only wizard helper that returns the navigation task, so callers can
            // await the step being shown.
            return uiContext.NavigateWizardItemAsync<IExistingFormSelectorViewModel>(parameters);
        }

        /// <summary>
        /// Shows the copy conflict dialog.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="copyWithOverwriteAction">The action to take when the user chooses to copy with overwrite.</param>
        /// <param name="cancelAction">The action to take when the user chooses to cancel.</param>
        /// <param name="masterEntity">The master entity.</param>
        /// <param name="sink">The new entity sink.</param>
        public static void ShowEntityCopyConflictDialog(
            this IDialogService dialogService,
            Action copyWithOverwriteAction,
            Action cancelAction,
            MasterEntity masterEntity,
            IEntitySink sink
        )
        {
            // The singular label is lower-cased with invariant culture so it reads mid-sentence;
            // for example, a label of "Vehicle" becomes "vehicle" in both the title and the
            // message.
            string title = string.Format(Properties.Resources.DataModel_CopyConflictTitle, masterEntity.ToSingleSuffixLabel().ToLowerInvariant());
            string message = string.Format(Properties.Resources.DataModel_CopyConflictMessage, masterEntity.ToSingleSuffixLabel().ToLowerInvariant());
            // Both copy-conflict dialogs share this button set, so they always offer the same
            // choices in the same order.
            IEnumerable<MessageDialogButton> buttons = CreateCopyConflictButtons(copyWithOverwriteAction, cancelAction);
            dialogService.ShowMessage(
                title,
                message,
                buttons,
                MessageDialogIcon.Warning
            );
        }

        /// <summary>
        /// Shows the copy conflict dialog.
        /// </summary>
        /// <param name="dialogService">The dialog service.</param>
        /// <param name="copyWithOverwriteAction">The action to take when the user chooses to copy with overwrite.</param>
        /// <param name="cancelAction">The action to take when the user chooses to cancel.</param>
        /// <param name="masterEntity">The master entity.</param>
        /// <param name="sink">The new entity sink.</param>
        public static void ShowEntityListCopyConflictDialog(
            this IDialogService dialogService,
            Action copyWithOverwriteAction,
            Action cancelAction,
            MasterEntity masterEntity,
            IEntitySink sink
        )
        {
            // The list variant uses ToLabel and the list-specific resource strings instead of the
            // singular label, but is otherwise identical to ShowEntityCopyConflictDialog.
            string title = string.Format(Properties.Resources.DataModel_CopyConflictTitleList, masterEntity.ToLabel().ToLowerInvariant());
            string message = string.Format(Properties.Resources.DataModel_CopyConflictMessageList, masterEntity.ToLabel().ToLowerInvariant());
            IEnumerable<MessageDialogButton> buttons = CreateCopyConflictButtons(copyWithOverwriteAction, cancelAction);
            // The warning icon marks this as a conflict that overwriting existing data would
            // resolve.
            dialogService.ShowMessage(
                title,
                message,
                buttons,
                MessageDialogIcon.Warning
            );
        }

        /// <summary>
        /// This is an iterator, so the buttons are created lazily and anew each time the sequence
        /// is enumerated. It yields Cancel first and Replace second, and both carry caller actions.
        /// </summary>
        private static IEnumerable<MessageDialogButton> CreateCopyConflictButtons(
            Action copyWithOverwriteAction,
            Action cancelAction
        )
        {
            // Unlike the delete dialog's cancel button, this one runs the caller's cancelAction.
            // Its label comes from the Infrastructure resources rather than the DataModel ones.
            yield return MessageDialogButton.CancelButton(
                Infrastructure.ViewModels.Properties.Resources.Infrastructure_Cancel,
                cancelAction
            );
            // Replace is the default button and runs the overwrite action. Its label also comes
            // from the Infrastructure resources.
            yield return MessageDialogButton.DefaultButton(
                Infrastructure.ViewModels.Properties.Resources.Infrastructure_Replace,
                copyWithOverwriteAction
            );
        }
    }
}
