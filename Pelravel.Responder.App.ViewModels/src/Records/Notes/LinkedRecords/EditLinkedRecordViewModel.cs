/*
 * Drives the screen that previews, creates or edits the incident record behind a note link, then
 * links, updates or removes it. OnNavigatedTo reads the link and the IsNew and IsPreview flags,
 * builds the form and listens to the link and its record, and DestroyForm undoes that listening.
 * Leaving by back or close asks for confirmation while edits are pending, except in preview.
 * Submit and remove mark the work as done so that the close that follows skips the prompt. A
 * record that loses read permission closes the screen at once with an error toast.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using System.Windows.Input;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords
{
    public class EditLinkedRecordViewModel
        : BaseSimpleFormWizardViewModel<EditLinkedRecordFormViewModel, IForm>
    {
        /// <summary>
        /// Set true once InitialiseForm has built the form, and false again in DestroyForm.
        /// </summary>
        private bool _isFormAvailable;

        private bool _isNew;

        private bool _isPreview;

     
        /// <summary>
        /// Set by OnSubmit and RemoveLink just before they close, so HasPendingEdits turns false
        /// and the close runs without a confirmation dialog.
        /// </summary>
        private bool _hasEdited;

        /// <summary>
        ///     Dynamic label of the <see cref="ISimpleFormActions.ShareCommand" /> button.
        /// </summary>
        private string _submitLabel = null!;

        /// <summary>
        ///     Note link to fill
        /// </summary>
        private IEditableNoteLinkViewModel _noteLink = null!;

        /// <summary>
        /// Built lazily by RemoveLinkCommand. Its action only shows the confirmation dialog, and
        /// RemoveLink runs from that dialog's default button.
        /// </summary>
        private ActionCommandBase _removeCommand = null!;
        private LoggingActionCommand _closeCommand = null!;
        private Action? _releaseIncidentRecord;

        /// <summary>
        ///     Initializes a new instance of the <see cref="EditLinkedRecordViewModel" /> class.
        /// </summary>
        /// <param name="logger">Logger instance to join user actions</param>
        /// <param name="context">UI Context to be used for the view model</param>
        public EditLinkedRecordViewModel(
            ILogger<EditLinkedRecordViewModel> logger,
            IUiContext context
        )
            : base(logger, context)
        {
        }

        /// <inheritdoc />
        protected override UserAction SubmitAction => UserAction.LinkedRecordSubmit;

        /// <summary>
        /// True until a submit or remove. A new record always counts as pending, and an existing
        /// one only while its form actions report that sharing is possible. For example, IsNew
        /// false with CanShare false gives false, so closing cancels without asking. A missing form
        /// or actions object counts as not shareable.
        /// </summary>
        private bool HasPendingEdits => !_hasEdited && (IsNew || (SimpleForm?.Actions?.CanShare ?? false));

        /// <summary>
        ///     Gets a value indicating whether form layout is available to display.
        /// </summary>
        public bool IsFormAvailable
        {
            get => _isFormAvailable;
            private set => SetProperty(ref _isFormAvailable, value);
        }

        /// <summary>
        ///     Gets a value indicating if the <see cref="IEditableNoteLinkViewModel.EditableIncidentRecord" /> is not yet
        ///     linked to the note
        /// </summary>
        public bool IsNew
        {
            get => _isNew;
            private set
            {
                // Title and SubmitLabel depend on this flag, so both are announced only when the
                // value actually changes. SubmitLabel's stored text is regenerated only in
                // OnNavigatedTo.
                if (SetProperty(ref _isNew, value))
                {
                    RaisePropertyChanged(nameof(Title));
                    RaisePropertyChanged(nameof(SubmitLabel));
                }
            }
        }

        /// <summary>
        ///     Gets a value indicating if the <see cref="IEditableNoteLinkViewModel.EditableIncidentRecord" /> is shown
        ///     as a preview before linking
        /// </summary>
        public bool IsPreview
        {
            get => _isPreview;
            private set
            {
                // Raises the same notifications as IsNew, because the label also depends on
                // preview mode.
                if (SetProperty(ref _isPreview, value))
                {
                    RaisePropertyChanged(nameof(Title));
                    RaisePropertyChanged(nameof(SubmitLabel));
                }
            }
        }


        /// <summary>
        ///     Gets the submit BaseLabel text based on the wizard state
        /// </summary>
        public string SubmitLabel
        {
            get => _submitLabel;
            private set => SetProperty(ref _submitLabel, value);
        }

        /// <summary>
        ///     Gets the command to remove the link to a note
        /// </summary>
        public ICommand RemoveLinkCommand => _removeCommand ??=
            CreateCommand(UserAction.LinkedRecordRemoveConfirmed, DisplayRemoveConfirmationDialog)
                .WithAdditionalScopes(s => s.Form(Form));

        /// <inheritdoc />
        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            // The flags must be read before GenerateSubmitLabel runs, since it branches on them.
            // The link must be stored before InitialiseForm, which returns early while it is null.
            // The title depends on IsNew alone, so previewing a new record still shows the link-to
            // title.
            base.OnNavigatedTo(region, p);

            _noteLink = p.Get<IEditableNoteLinkViewModel>("NoteLink");
            IsNew = p.Get<bool>("IsNew");
            IsPreview = p.Get<bool>("IsPreview");
            Title = IsNew ? Resources.Records_LinkToIncidentRecord : Resources.Notes_LinkedIncidentRecordTitle;

            SubmitLabel = GenerateSubmitLabel();

            InitialiseForm(_noteLink.EditableIncidentRecord?.Form);
        }

        /// <inheritdoc />
        protected override void InitialiseForm(IForm form)
        {
            // Without a link there is no record to subscribe to, so nothing is built.
            if (_noteLink == null) return;

            // Runs before the form is built, so a record that already lacks read permission closes
            // the screen instead of being shown.
            CheckPermissions();

            base.InitialiseForm(form);

            // Both handlers are removed again in DestroyForm. A changed record rebuilds the form,
            // and a changed value rechecks permissions.
            _noteLink.IncidentRecordChanged += NoteLinkOnIncidentRecordChanged;
            var incidentRecord = _noteLink.EditableIncidentRecord;
            incidentRecord.ValueChanged += EditableIncidentRecordOnValueChanged;
            incidentRecord.Activate(ActivationReason.Edit);
            _releaseIncidentRecord = () =>
            {
                incidentRecord.ValueChanged -= EditableIncidentRecordOnValueChanged;
                incidentRecord.Deactivate();
            };

            IsFormAvailable = true;
        }

        /// <inheritdoc />
        protected override EditLinkedRecordFormViewModel CreateSimpleForm(IForm form) =>
            _uiContext.ParameterizedViewModelFactory.CreateViewModel<EditLinkedRecordFormViewModel, IForm>(form);

        /// <inheritdoc />
        protected override void DestroyForm()
        {
            // Mirrors InitialiseForm: it unsubscribes both handlers and deactivates the record
            // that was activated there, even when the link now holds another record.
            base.DestroyForm();

            if (_noteLink != null)
            {
                _noteLink.IncidentRecordChanged -= NoteLinkOnIncidentRecordChanged;
            }

            _releaseIncidentRecord?.Invoke();
            _releaseIncidentRecord = null;

            

            IsFormAvailable = false;
        }

        private string GenerateSubmitLabel()
        {
            // Preview wins over IsNew. Preview gives the plain link label whatever IsNew is;
            // otherwise a new record gets create-and-link and an existing one gets the update
            // label.
            if (IsPreview)
            {
                return Resources.Notes_Link;
            }

            return IsNew ? Resources.Notes_CreateAndLink : Resources.Notes_UpdateLinkedRecordBtn;
        }

        private void EditableIncidentRecordOnValueChanged(object sender, EventArgs e)
        {
            // The check is queued through the dispatch service rather than run inside the event,
            // and it may close the screen.
            _uiContext.DispatchService.InvokeAsync(CheckPermissions);
        }

        private void NoteLinkOnIncidentRecordChanged(object sender, EventArgs e)
        {
            // Rebuilds the form for whichever record the link holds when the queued action runs.
            _uiContext.DispatchService.InvokeAsync(() => { InitialiseForm(_noteLink.EditableIncidentRecord?.Form); });
        }

        /// <inheritdoc />
        protected override void OnSubmit()
        {
            // Marking the edit done first makes the CloseWizard call below skip the pending-edit
            // prompt and go straight to cancel and close. The share action runs before the record
            // is linked to the note.
            _hasEdited = true;
            SimpleForm?.Actions?.ExecuteShareAction();
            _noteLink?.LinkToNote();
            CloseWizard();
        }

        /// <summary>
        ///     Removes the link from the note
        /// </summary>
        public void RemoveLink()
        {
            // Closes through CancelAndClose directly, so no pending-edit prompt follows the
            // removal the user already confirmed.
            _hasEdited = true;
            _noteLink?.UnlinkNote();
            CancelAndClose();
        }

        /// <inheritdoc />
        protected override void GoBack()
        {
            // With nothing pending, the form's cancel action runs and the base goes back without a
            // dialog.
            if (HasPendingEdits)
            {
                DisplayGoBackConfirmationDialog();
            }
            else
            {
                CancelAndBack();
            }
        }

        private void CancelAndBack()
        {
            // Every path that leaves by back cancels the form's actions first, including discard
            // from a dialog.
            SimpleForm?.Actions?.ExecuteCancelAction();
            base.GoBack();
        }

        /// <inheritdoc />
        public override void CloseWizard()
        {
            // Follows the same rule as GoBack, but the discard path closes the whole wizard.
            if (HasPendingEdits)
            {
                DisplayCloseConfirmationDialog();
            }
            else
            {
                CancelAndClose();
            }
        }

        private void CancelAndClose()
        {
            SimpleForm?.Actions?.ExecuteCancelAction();
            base.CloseWizard();
        }

        private void DisplayCloseConfirmationDialog()
        {
            // A preview has nothing to discard, so it closes without asking.
            if (IsPreview)
            {
                CancelAndClose();
                return;
            }

            if (IsNew)
            {
                DisplayNewConfirmationDialog(CancelAndClose);
                return;
            }

            DisplayEditConfirmationDialog(CancelAndClose);
        }

        private void DisplayGoBackConfirmationDialog()
        {
            if (IsPreview)
            {
                CancelAndBack();
                return;
            }

            if (IsNew)
            {
                DisplayNewConfirmationDialog(CancelAndBack);
                return;
            }

            DisplayEditConfirmationDialog(CancelAndBack);
        }

        private void DisplayRemoveConfirmationDialog()
        {
            // The cancel button only dismisses the dialog. The default button runs RemoveLink,
            // which unlinks and closes.
            var buttons = new[]
            {
                MessageDialogButton.CancelButton(InfrastructureResources.Infrastructure_Cancel),
                MessageDialogButton.DefaultButton(Resources.Notes_RemoveLinkedRecordBtn, RemoveLink),
            };

            _uiContext.DialogService.ShowMessage(
                Resources.Notes_RemoveLinkedTitle,
                Resources.Notes_RemoveLinkedContent,
                buttons
            );
        }

        /// <summary>
        /// Shares buttons and title with the new-record dialog and differs only in content text.
        /// discardAction is CancelAndClose or CancelAndBack, depending on the caller.
        /// </summary>
        private void DisplayEditConfirmationDialog(Action discardAction)
        {
            var buttons = new[]
            {
                MessageDialogButton.CancelButton(InfrastructureResources.Infrastructure_ReturnEditing),
                MessageDialogButton.DefaultButton(InfrastructureResources.Infrastructure_Discard, discardAction),
            };

            _uiContext.DialogService.ShowMessage(
                Resources.Notes_ConfirmChangesDialogTitle,
                Resources.Notes_ConfirmChangesDialogContent,
                buttons
            );
        }

        private void DisplayNewConfirmationDialog(Action discardAction)
        {
            var buttons = new[]
            {
                MessageDialogButton.CancelButton(InfrastructureResources.Infrastructure_ReturnEditing),
                MessageDialogButton.DefaultButton(InfrastructureResources.Infrastructure_Discard, discardAction),
            };

            _uiContext.DialogService.ShowMessage(
                Resources.Notes_ConfirmChangesDialogTitle,
                Resources.Notes_SaveAndLinkDialogContent,
                buttons
            );
        }

        private void CheckPermissions()
        {
            // A missing link or record counts as permitted, so only an explicit false closes the
            // screen.
            if (!(_noteLink?.EditableIncidentRecord?.HasReadPermissions ?? true))
            {
                _logger.LogInformation(
                    "Incident record {id} has had permissions revoked",
                    _noteLink!.EditableIncidentRecord.DocumentId
                );

                _uiContext.ToastNotificationService.ShowError(Resources.Workspace_PermissionError);
                // Calls the base close directly, skipping both the pending-edit dialog and the
                // form's cancel action.
                base.CloseWizard();
            }
        }
    }
}
