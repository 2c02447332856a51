/*
 * Drives the dialog that creates, previews or edits an incident record linked to a note.
 * Navigation supplies the note link and the IsNew and IsPreview flags, which pick the title and
 * submit label, and the linked record's form is handed to the base form view model. While the form
 * is open, the model watches the link for a replaced record, watches the record for value changes
 * that may revoke read permission, and uses a workflow actions helper for share and cancel.
 * Leaving by close or back asks for confirmation when edits are pending. Otherwise the workflow's
 * cancel action runs before the base navigation.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Definition;
using Pelravel.Responder.Core.DataModel.Services.Form.Imports;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Node;
using Pelravel.Responder.Core.DataModel.ViewModels.IncidentRecord;
using Pelravel.Responder.Infrastructure.Identity.Services.Role.Permissions;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords.PostIncidentSummary;
using Pelravel.Responder.Records.ViewModels.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Wizard;
using Pelravel.Responder.Records.Services.Model.Form.SearchArea;
using Pelravel.Responder.Records.Services.Model.ResourceConfiguration;

namespace Pelravel.Responder.Records.ViewModels.Notes.LinkedRecords;

public class EditLinkedRecordViewModel : BaseSimpleFormViewModel<IForm>
{
    private bool _isFormAvailable;
    private bool _isNew;
    private bool _isPreview;
    private bool _hasEdited;
    private string _submitLabel;

    private IEditableNoteLinkViewModel _noteLink;
    private EditLinkedRecordActions _actions;
    private ActionCommand _removeCommand;
    private ActionCommand _closeCommand;
    private Action _releaseIncidentRecord;

    public EditLinkedRecordViewModel(ILogger<EditLinkedRecordViewModel> logger, IFormViewModelContext context)
        : base(logger, context)
    {
    }

    /// <summary>
    /// Edits are pending when nothing has been submitted or removed yet and the record is either
    /// new or still shareable by the workflow. Example: an existing record whose workflow offers no
    /// executable share action has no pending edits, so Close skips the dialog.
    /// </summary>
    private bool HasPendingEdits => !_hasEdited && (IsNew || _actions?.CanShare == true);

    public EditLinkedRecordActions Actions
    {
        get => _actions;
        private set => SetProperty(ref _actions, value);
    }

    public bool IsFormAvailable
    {
        get => _isFormAvailable;
        private set => SetProperty(ref _isFormAvailable, value);
    }

    public bool IsNew
    {
        get => _isNew;
        private set
        {
            // SetProperty returns false when the value is unchanged, so only a real change
            // re-announces Title and SubmitLabel.
            if (!SetProperty(ref _isNew, value))
            {
                return;
            }

            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(SubmitLabel));
        }
    }

    public bool IsPreview
    {
        get => _isPreview;
        private set
        {
            if (!SetProperty(ref _isPreview, value))
            {
                return;
            }

            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(SubmitLabel));
        }
    }

    public string SubmitLabel
    {
        get => _submitLabel;
        private set => SetProperty(ref _submitLabel, value);
    }

    public ActionCommand RemoveLinkCommand => _removeCommand ?? (_removeCommand = new ActionCommand(DisplayRemoveConfirmationDialog));

    public override ActionCommand CloseCommand => _closeCommand ?? (_closeCommand = new ActionCommand(Close));

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        _noteLink = p.Get<IEditableNoteLinkViewModel>("NoteLink");
        // The flags are set before the title and submit label, because both of those read them.
        IsNew = p.Get<bool>("IsNew");
        IsPreview = p.Get<bool>("IsPreview");
        Title = IsNew ? Resources.Records_LinkToIncidentRecord : Resources.Notes_LinkedIncidentRecordTitle;
        SubmitLabel = GenerateSubmitLabel();
        // The form comes from the link's current editable record, or is null if the link has none.
        Initialise(_noteLink.EditableIncidentRecord?.Form, true, true);
    }

    private string GenerateSubmitLabel()
    {
        // Preview wins over IsNew, so a new record in preview still gets the plain link label.
        if (IsPreview)
        {
            return Resources.Notes_Link;
        }

        return IsNew ? Resources.Notes_CreateAndLink : Resources.Notes_UpdateLinkedRecordBtn;
    }

    protected override void OnInitialiseForm(IForm form, bool activate)
    {
        // Permissions are checked first, so a record that already lacks read permission shows the
        // error and closes the dialog at once.
        CheckPermissions();
        base.OnInitialiseForm(form, activate);
        Actions = Context.UiContext.ParameterizedViewModelFactory.CreateViewModel<EditLinkedRecordActions, IFormViewModelContext, IForm>(Context, form);
        _noteLink.IncidentRecordChanged += NoteLinkOnIncidentRecordChanged;
        var incidentRecord = _noteLink.EditableIncidentRecord;
        incidentRecord.ValueChanged += EditableIncidentRecordOnValueChanged;
        incidentRecord.Activate();
        // The lambda captures this record instance. The release later detaches from and
        // deactivates that same record, even if the link has since moved to another one.
        _releaseIncidentRecord = () =>
        {
            incidentRecord.ValueChanged -= EditableIncidentRecordOnValueChanged;
            incidentRecord.Deactivate();
        };
        IsFormAvailable = true;
    }

    protected override void OnCloseForm(bool deActivate = true)
    {
        base.OnCloseForm(deActivate);
        // Relies on OnInitialiseForm having created the actions; this teardown mirrors the setup
        // done there.
        _actions.Destroy();
        _actions = null;
        _noteLink.IncidentRecordChanged -= NoteLinkOnIncidentRecordChanged;
        _releaseIncidentRecord?.Invoke();
        _releaseIncidentRecord = null;
        IsFormAvailable = false;
    }

    protected override IEnumerable<IField> GetFormFields(IForm form) => form.Sections;

    /// <summary>
    /// Any value change re-runs the permission check on the UI dispatcher.
    /// </summary>
    private void EditableIncidentRecordOnValueChanged(object sender, System.EventArgs e) => Context.UiContext.DispatchService.InvokeAsync(CheckPermissions);

    private void NoteLinkOnIncidentRecordChanged(object sender, System.EventArgs e)
    {
        // A replaced record re-initialises the dialog with the new record's form, on the UI
        // dispatcher.
        Context.UiContext.DispatchService.InvokeAsync(() => Initialise(_noteLink.EditableIncidentRecord?.Form, true, true));
    }

    protected override void OnSubmit()
    {
        // Setting the flag first makes HasPendingEdits false, so the Close below goes straight to
        // CancelAndClose with no dialog. That path still runs the cancel action when the workflow
        // offers one.
        _hasEdited = true;
        _actions?.ExecuteShareAction();
        _noteLink?.LinkToNote();
        Close();
    }

    public void RemoveLink()
    {
        // Same ordering as OnSubmit: the flag is set before unlinking, and CancelAndClose is
        // called directly.
        _hasEdited = true;
        _noteLink?.UnlinkNote();
        CancelAndClose();
    }

    protected override void GoBack()
    {
        // With pending edits, the user confirms through a dialog whose discard button calls
        // CancelAndBack.
        if (HasPendingEdits)
        {
            DisplayGoBackConfirmationDialog();
            return;
        }

        CancelAndBack();
    }

    private void CancelAndBack()
    {
        _actions?.ExecuteCancelAction();
        base.GoBack();
    }

    public override void Close()
    {
        if (HasPendingEdits)
        {
            DisplayCloseConfirmationDialog();
            return;
        }

        CancelAndClose();
    }

    private void CancelAndClose()
    {
        _actions?.ExecuteCancelAction();
        base.Close();
    }

    private void DisplayRemoveConfirmationDialog()
    {
        MessageDialogButton[] buttons =
        {
            MessageDialogButton.CancelButton(Infrastructure.ViewModels.Properties.Resources.Infrastructure_Cancel),
            MessageDialogButton.DefaultButton(Resources.Notes_RemoveLinkedRecordBtn, RemoveLink)
        };
        Context.DialogService.ShowMessage(Resources.Notes_RemoveLinkedTitle, Resources.Notes_RemoveLinkedContent, buttons, MessageDialogIcon.Information);
    }

    private void DisplayCloseConfirmationDialog()
    {
        if (IsPreview)
        {
            // Change was never committed so don't query the user.
            CancelAndClose();
            return;
        }

        // New records and edits show the same buttons but different content text; the discard
        // button runs CancelAndClose.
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
            // Change was never committed so don't query the user.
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

    private void DisplayEditConfirmationDialog(Action discardAction)
    {
        MessageDialogButton[] buttons =
        {
            MessageDialogButton.CancelButton(Infrastructure.ViewModels.Properties.Resources.Infrastructure_ReturnEditing),
            MessageDialogButton.DefaultButton(Infrastructure.ViewModels.Properties.Resources.Infrastructure_Discard, discardAction)
        };
        Context.DialogService.ShowMessage(Resources.Notes_ConfirmChangesDialogTitle, Resources.Notes_ConfirmChangesDialogContent, buttons, MessageDialogIcon.Information);
    }

    private void DisplayNewConfirmationDialog(Action discardAction)
    {
        MessageDialogButton[] buttons =
        {
            MessageDialogButton.CancelButton(Infrastructure.ViewModels.Properties.Resources.Infrastructure_ReturnEditing),
            MessageDialogButton.DefaultButton(Infrastructure.ViewModels.Properties.Resources.Infrastructure_Discard, discardAction)
        };
        Context.DialogService.ShowMessage(Resources.Notes_ConfirmChangesDialogTitle, Resources.Notes_SaveAndLinkDialogContent, buttons, MessageDialogIcon.Information);
    }

    private void CheckPermissions()
    {
        // The property pattern returns when the record is null or still readable. Only a present
        // record with HasReadPermissions false goes on.
        if (_noteLink.EditableIncidentRecord is not { HasReadPermissions: false })
        {
            return;
        }

        Logger.LogInformation("Incident record {id} has had permissions revoked", _noteLink.EditableIncidentRecord.DocumentId);
        Context.ToastNotificationService.ShowError(Resources.Workspace_PermissionError);
        // Calls the base Close directly, which skips both the pending-edit dialog and the cancel
        // action.
        base.Close();
    }
}
