/*
 * Opens a records form when the screen is navigated to, builds view models for its actions, magic
 * mode, errors, presence and each section, and releases them all when a different form is opened
 * or the screen is destroyed. TryOpenForm hooks handlers on the form, its permissions and its sync
 * manager, and CloseForm unhooks the same handlers, so the two must stay paired. Permission and
 * delete changes run on the UI dispatcher and send the user back with a toast unless teardown has
 * started. Section added and removed messages come from a shared messenger, are filtered to this
 * form's root node, and are forwarded to focus listeners as a section id. Selecting a section
 * sends presence for that section, or for the whole document when none is selected.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DynamicData;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Form.Section;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records.Logging;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using CadResources = Pelravel.Responder.App.ViewModels.Cad.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Records.Forms;

public class FormExpandedViewModel : BaseNavigationViewModel,
                                     IDisplayDismissibleAuthBanner,
                                     IFormExpandedViewModel
{
    private readonly ISectionViewModelFactory _sectionViewModelFactory;
    /// <summary>
    /// Callbacks that receive the id of a section to focus; filled by RegisterForFocusRequest and
    /// cleared in Destroy.
    /// </summary>
    private readonly List<Action<string>> _focusListeners;
    private IFormMagicModeViewModel _magicMode;
    /// <summary>
    /// Set in Destroy before CloseForm so that permission or delete checks arriving late through
    /// the dispatcher do not navigate back from a screen that is being torn down.
    /// </summary>
    private bool _isDestroying;
    private IFormViewModelContext _context;

    private readonly IIncidentFolderService _incidentFolderService;
    private LoggingActionCommand _goToIncidentCommand;

    public FormExpandedViewModel(ILogger<FormExpandedViewModel> logger, IFormViewModelContext context,
                                 IIncidentFolderService incidentFolderService)
        : base(logger, context.UiContext)
    {
        _focusListeners = new List<Action<string>>();
        _sectionViewModelFactory = context.SectionViewModelFactory;
        _context = context;
        _incidentFolderService = incidentFolderService;

        // The messenger is shared across forms, so the handlers compare root nodes before acting;
        // Destroy removes both subscriptions.
        _context.UiContext.Messenger.Subscribe<FormSectionAddedMessage>(OnSectionAdded);
        _context.UiContext.Messenger.Subscribe<FormSectionRemovedMessage>(OnSectionRemoved);
    }

    public IForm FormModel => Form?.Form;

    public PresenceInfoViewModel PresenceInfo { get; private set => SetProperty(ref field, value); }

    public FormViewModel Form { get; private set => SetProperty(ref field, value); }

    public FormActionsViewModel FormActions { get; private set => SetProperty(ref field, value); }

    public IFormViewModelContext Context { get => _context; private set => SetProperty(ref _context, value); }

    public string FormId => FormModel?.Id;

    public IFormInfo FormInfo => FormModel?.FormInfo;

    public string Name => Form?.Label;

    public ICompositeNodeViewModel Parent => null;

    /// <summary>
    /// Builds a new list on every read, keeping only sections that are also field view models.
    /// </summary>
    public IList<IBaseFieldViewModel> Fields => Sections.OfType<IBaseFieldViewModel>().ToList();

    public IEnumerable<IFormContentViewModel> DisplayableContent => Sections;

    public string ID => Form?.Id;

    public string AutomationId => Form?.Label;

    public bool IsVisible => true;

    public bool IsVisibleForReadOnly => true;

    public ObservableList<ISectionViewModel> Sections { get; private set => SetProperty(ref field, value); }

    public ISectionViewModel SelectedSection
    {
        get => field;
        set
        {
            // SetProperty returns true only when the value actually changes, so presence is sent
            // once per real selection change.
            if (SetProperty(ref field, value))
            {
                OnSelectedSectionChanged();
            }
        }
    }

    public bool ShowDismissibleBanner => true;

    public IBaseDataError ErrorInfo { get; private set => SetProperty(ref field, value); }

    public IFormMagicModeViewModel MagicModeViewModel { get => _magicMode; private set => SetProperty(ref _magicMode, value); }

    /// <summary>
    /// Created on first read and cached; the extra scopes attach the current form and incident to
    /// the command's log scope.
    /// </summary>
    public LoggingActionCommand GoToIncidentCommand => _goToIncidentCommand ??=
        CreateCommand(UserAction.NavigateToIncidentFromForm, NavigateToIncident, CanNavigateToIncident, true)
            .WithAdditionalScopes(x =>
            {
                x.Form(Form.Form);
                x.Incident(AssociatedIncident);
            });

    /// <summary>
    /// Enabled only when an incident is linked and the form is not shown in a navigating dialog.
    /// </summary>
    private bool CanNavigateToIncident() => AssociatedIncident != null && !NavigationContext.IsInDialog;

    private void NavigateToIncident()
    {
        _logger.LogInformation("Navigating to linked incident");
        if (AssociatedIncident != null)
        {
            _uiContext.ShowIncidentExpandedDialog(AssociatedIncident);
        }
    }

    public ICadIncident AssociatedIncident
    {
        get;
        set
        {
            if (SetProperty(ref field, value))
            {
                // Null-conditional because the command may not have been read yet; once it exists,
                // its enabled state follows the incident.
                _goToIncidentCommand?.RaiseCanExecuteChanged();
            }
        }
    }

    /// <summary>
    /// Shows only the last four characters of the incident number through the ^4.. range, so
    /// "A1B2C3D4" is formatted with "C3D4".
    /// </summary>
    public string IncidentDescription => AssociatedIncident?.IncidentNumber is null
                                             ? null
                                             : string.Format(
                                                 CadResources.Cad_IncidentNumberPrefixFormat,
                                                 AssociatedIncident?.IncidentNumber?[^4..]);

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        //get form and ID to load of the form
        var form = p.Get<IForm>("form");
        // The section id is optional; it is applied only after the form has been opened.
        var sectionId = p.Get<string>("sectionId");

        TryOpenForm(form);
        Sections.SelectFirstSection(sectionId);

        // The incident can change during TryOpenForm, so the command re-evaluates whether it can
        // run.
        _goToIncidentCommand?.RaiseCanExecuteChanged();
    }

    private void TryOpenForm(IForm form)
    {
        // If the same form is passed again, nothing is rebuilt and navigation only changes the
        // selected section.
        if (!Equals(form, Form?.Form))
        {
            // Releases handlers and deactivates the previous form before the new one is activated.
            CloseForm();

            try
            {
                form.Activate(ActivationReason.Edit);

                Form = _context.UiContext.ParameterizedViewModelFactory
                               .CreateViewModel<FormViewModel, IForm, INavigationContext>(form, NavigationContext);
                FormActions = _context.UiContext.ParameterizedViewModelFactory
                                      .CreateViewModel<FormActionsViewModel, IForm, IWorkflow, INavigationContext>(
                                          form,
                                          form.Workflow,
                                          NavigationContext);
                MagicModeViewModel =
                    _context.UiContext.ParameterizedViewModelFactory
                            .CreateViewModel<FormMagicModeViewModel, FormExpandedViewModel>(this);
                // Stored on the shared context so other view models using the same context can
                // reach this magic mode.
                _context.FormMagicMode = MagicModeViewModel;
                MagicModeViewModel.IsOpenChanged += MagicModeViewModelOnIsOpenChanged;

                ErrorInfo = BaseNodeDataErrorViewModel.CreateFormDataError(_context, form.RootNode, this);
                // ID reads from Form, so this must come after Form is assigned.
                PresenceInfo = new PresenceInfoViewModel(_context, PresenceFormElement.ForDocument(ID));

                // One section view model per form section, each given this screen as its parent.
                Sections = new ObservableList<ISectionViewModel>(form.Sections
                                                                     .Select(x => _sectionViewModelFactory
                                                                              .CreateViewModel(x, Context, this)));

                Form.OnLoadedInView();
                Form.PermissionsChanged += FormOnPermissionsChanged;
                // Checked right after subscribing because permissions may already have been
                // revoked before the handler was attached.
                CheckFormPermissions();

                Form.Form.SyncManager.DeleteStatusChanged += FormOnDeleteStatusChanged;
                // Same pattern as permissions: subscribe first, then check the current status in
                // case the form is already marked for deletion.
                ProcessFormDeleteStatus();

                Form.Form.IncidentAssociationChanged += AssociatedChanged;

                RefreshAssociatedIncident();
            }
            catch (Exception e)
            {
                // Any failure in these steps is logged and the user is sent back with a toast;
                // view models already built are released by the next CloseForm or Destroy, which
                // null-check each one.
                _logger.LogError(e, "Failed to open form {id}", form?.Id);
                GoBackWithError(Resources.Records_FormOpenError);
            }
        }
    }

    private void AssociatedChanged(object sender, EventArgs e) =>
        _uiContext.DispatchService.InvokeAsync(RefreshAssociatedIncident);

    private void RefreshAssociatedIncident()
    {
        // With no association, AssociatedIncident keeps its previous value; otherwise the first
        // associated folder's incident is used, or null when there is none.
        if (Form?.Form?.IncidentAssociation is { } association)
        {
            var folder = _incidentFolderService.GetAssociatedFolders(association)
                                               .FirstOrDefault();
            AssociatedIncident = folder?.CadIncident;
            RaisePropertyChanged(nameof(IncidentDescription));
        }
    }

    private void MagicModeViewModelOnIsOpenChanged(object sender, EventArgs e) =>
        FormActions?.MagicModeChanged(MagicModeViewModel.FixingIssuesForStage);

    /// <summary>
    /// Used to ignore removals directly under a navigation root, which do not move focus.
    /// </summary>
    private bool IsNavigationRootId(string id) => Sections.FindNavigationRootBySectionId(id) != null;

    private void GoBackWithError(string errorMessage)
    {
        Context.ToastNotificationService.ShowError(errorMessage);
        GoBack();
    }

    private async void FormOnPermissionsChanged(object sender, EventArgs e) =>
        await Context.UiDispatchService.InvokeAsync(CheckFormPermissions);

    private void CheckFormPermissions()
    {
        // Matches only a non-null Form whose read permission is false.
        if (Form is { HasReadPermissions: false } && !_isDestroying)
        {
            _logger.LogInformation("Form {id} has had permissions revoked", Form.Form.Id);
            GoBackWithError(Resources.Workspace_PermissionError);
        }
    }

    private async void FormOnDeleteStatusChanged(object sender, EventArgs e) =>
        await Context.UiDispatchService.InvokeAsync(ProcessFormDeleteStatus);

    private void ProcessFormDeleteStatus()
    {
        // Any status other than Valid counts as deleted.
        if (Form?.Form != null && Form.Form.SyncManager.DeleteStatus != DeleteStatus.Valid && !_isDestroying)
        {
            _logger.LogInformation("Form {id} has been marked for deletion", Form.Form.Id);
            GoBackWithError(Resources.Records_FormDeleted);
        }
    }

    private void CloseForm()
    {
        // Each child view model is destroyed before its property is set to null, which also raises
        // a change notification for bindings.
        Sections?.ForEach(x => x.Destroy());
        Sections = null;

        FormActions?.Destroy();
        FormActions = null;

        if (MagicModeViewModel != null)
        {
            MagicModeViewModel.IsOpenChanged -= MagicModeViewModelOnIsOpenChanged;
            MagicModeViewModel.Destroy();
            MagicModeViewModel = null;
        }

        ErrorInfo?.Destroy();
        ErrorInfo = null;

        if (PresenceInfo != null)
        {
            PresenceInfo.ClearPresenceInfo();
            PresenceInfo.Destroy();
            PresenceInfo = null;
        }

        // Handlers are removed before the form is deactivated and destroyed, so no further events
        // reach this screen; Form is cleared last because the checks above read it.
        if (Form?.Form != null)
        {
            Form.PermissionsChanged -= FormOnPermissionsChanged;
            Form.Form.SyncManager.DeleteStatusChanged -= FormOnDeleteStatusChanged;
            Form.Form.IncidentAssociationChanged -= AssociatedChanged;

            Form.Form.Deactivate();
            Form.Destroy();
            Form = null;
        }
    }

    private void OnSectionAdded(FormSectionAddedMessage message)
    {
        if (IsFormMessage(message))
        {
            // Forwards the new section's id so listeners can focus it.
            _focusListeners?.ForEach(x => x.Invoke(message.SectionId));
        }
    }

    private void OnSectionRemoved(FormSectionRemovedMessage message)
    {
        if (IsFormMessage(message) && !IsNavigationRootId(message.ParentNodeId))
        {
            // Forwards the id chosen for focus after the removal.
            _focusListeners?.ForEach(x => x.Invoke(message.NextFocusId));
        }
    }

    private void OnSelectedSectionChanged()
    {
        if (Form?.Form != null && PresenceInfo != null)
        {
            // Read-only forms report ReadOnly presence; all others report UpdateMode.
            var presenceMode = Form.Form.IsReadOnly() ? PresenceMode.Viewing : PresenceMode.Editing;
            if (SelectedSection != null)
            {
                SelectedSection.PresenceInfo.SendPresenceInfo(presenceMode);
            }
            else
            {
                PresenceInfo.SendPresenceInfo(presenceMode);
            }
        }
    }

    /// <summary>
    /// Compares root nodes with Equals; messages from other forms, or any message while no form is
    /// open, are ignored.
    /// </summary>
    private bool IsFormMessage(BaseFormMessage message) => Equals(Form?.Form?.RootNode, message.RootNode);

    public void RegisterForFocusRequest(Action<string> action) => _focusListeners.TryAdd(action);

    public void SelectFirstEditableSection() => Sections.SelectFirstVisibleEditableSection();

    /// <summary>
    /// Destroys the base first, then sets the flag, clears the listeners, closes the form and
    /// finally unsubscribes and drops the context.
    /// </summary>
    public override void Destroy()
    {
        base.Destroy();
        _isDestroying = true;
        _focusListeners.Clear();
        CloseForm();
        if (_context is not null)
        {
            _context.UiContext.Messenger.Unsubscribe<FormSectionAddedMessage>(OnSectionAdded);
            _context.UiContext.Messenger.Unsubscribe<FormSectionRemovedMessage>(OnSectionRemoved);
            Context = null;
        }
    }

    /// <summary>
    /// Explicit interface implementation that exposes the base navigation region.
    /// </summary>
    IRegion IFormViewModel.Region => base.Region;
}
