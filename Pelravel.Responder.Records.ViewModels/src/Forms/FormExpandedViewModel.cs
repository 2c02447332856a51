/*
 * Opens the form passed in by navigation and builds view models for its sections, actions, fix-up
 * mode, error summary and presence, then tears them all down again on leaving or destroying.
 * Control runs from OnNavigatedTo into TryOpenForm, which runs the permission, deletion and state
 * checks once at open and again whenever the form raises the matching event. Those events are
 * moved onto the UI dispatcher first, and any failed check navigates back through GoBackWithError.
 * The shared _isDestroying flag stops these checks from navigating once teardown has begun.
 * Section added and removed messages, filtered to this form's root node, are passed to callbacks
 * registered through RegisterForFocusRequest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.DataModel.Services.Presence;
using Pelravel.Responder.Core.DataModel.Services.UserInput.Capabilities;
using Pelravel.Responder.Core.DataModel.ViewModels.Form;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Messages;
using Pelravel.Responder.Core.DataModel.ViewModels.MagicMode;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Tryable;
using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
using Pelravel.Responder.Infrastructure.ViewModels.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Forms.Actions;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;

namespace Pelravel.Responder.Records.ViewModels.Forms;

public class FormExpandedViewModel
    : ViewModelNavigationBase,
        IRequestFocus,
        IDisplayDismissibleAuthBanner,
        IEditableFormViewModel,
        ICompositeNodeViewModel,
        IFormViewModel
{
    private readonly ISectionViewModelFactory _sectionViewModelFactory;
    private readonly ILogger<FormExpandedViewModel> _logger;
    /// <summary>
    /// Callbacks registered through RegisterForFocusRequest; each is invoked with the id of the
    /// section or node that should receive focus, and all are cleared in Destroy.
    /// </summary>
    private readonly List<Action<string>> _focusListeners;

    private FormViewModel _form;
    private FormActionsViewModel _formActions;
    private IMagicModeViewModel _magicMode;
    private ObservableList<ISectionViewModel> _sections;
    private ISectionViewModel _selectedSection;
    /// <summary>
    /// Set in Destroy before CloseForm runs, so the permission, deletion and state checks do not
    /// trigger navigation while the screen is being dismantled.
    /// </summary>
    private bool _isDestroying;
    private IBaseDataError _errorInfo;
    private IFormViewModelContext _context;
    private PresenceInfoViewModel _presenceInfo;

    public FormExpandedViewModel(ILogger<FormExpandedViewModel> logger, IFormViewModelContext context)
    {
        _logger = logger;
        _focusListeners = new List<Action<string>>();
        _sectionViewModelFactory = context.SectionViewModelFactory;
        _context = context;
        // Subscribed once for the whole lifetime of this view model, whichever form is open;
        // IsFormMessage filters out messages for other forms, and Destroy removes both
        // subscriptions.
        _context.UiContext.Messenger.Subscribe<FormSectionAddedMessage>(OnSectionAdded);
        _context.UiContext.Messenger.Subscribe<FormSectionRemovedMessage>(OnSectionRemoved);
    }

    public PresenceInfoViewModel PresenceInfo
    {
        get => _presenceInfo;
        private set => SetProperty(ref _presenceInfo, value);
    }

    public FormViewModel Form
    {
        get => _form;
        private set => SetProperty(ref _form, value);
    }

    public FormActionsViewModel FormActions
    {
        get => _formActions;
        private set => SetProperty(ref _formActions, value);
    }

    public IFormViewModelContext Context
    {
        get => _context;
        private set => SetProperty(ref _context, value);
    }

    public string FormId => Form?.Form?.Id;

    public IFormInfo FormInfo => Form?.Form?.MetaData.FormInfo;

    public string Name => Form?.Label;

    public ICompositeNodeViewModel Parent => null;

    /// <summary>
    /// Builds a new list on every read, holding only the sections that also implement
    /// IBaseFieldViewModel.
    /// </summary>
    public IList<IBaseFieldViewModel> Fields => Sections.OfType<IBaseFieldViewModel>().ToList();

    public IEnumerable<IFormContentViewModel> DisplayableContent => Sections;

    public string ID => Form?.Id;

    public string AutomationId => Form?.Label;

    public bool IsVisible => true;
    public bool IsVisibleForReadOnly => true;

    public ObservableList<ISectionViewModel> Sections
    {
        get => _sections;
        private set => SetProperty(ref _sections, value);
    }

    public ISectionViewModel SelectedSection
    {
        get => _selectedSection;
        set
        {
            // SetProperty returns true only when the value actually changed, so presence is resent
            // only on a real selection change.
            if (SetProperty(ref _selectedSection, value))
            {
                OnSelectedSectionChanged();
            }
        }
    }

    public bool ShowDismissibleBanner => true;

    public IBaseDataError ErrorInfo
    {
        get => _errorInfo;
        private set => SetProperty(ref _errorInfo, value);
    }

    public IMagicModeViewModel MagicModeViewModel
    {
        get => _magicMode;
        private set => SetProperty(ref _magicMode, value);
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // The sectionId parameter may be absent; SelectFirstSection then falls back to the first
        // selectable section.
        var form = p.Get<IForm>("form");
        var sectionId = p.Get<string>("sectionId");

        TryOpenForm(form);
        // Runs even when the same form is passed again, so navigating back with a different
        // sectionId still changes the selection.
        FormExtensions.SelectFirstSection(Sections, sectionId);
    }

    private void TryOpenForm(IForm form)
    {
        // Navigating to the form already open keeps the existing view models; only a different
        // form closes the current one and builds everything anew.
        if (!Equals(form, Form?.Form))
        {
            CloseForm();
            try
            {
                ((IRootNode)form).Activate(ActivationReason.FormUserInteraction);

                Form = _context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormViewModel, IForm>(form);
                FormActions = _context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormActionsViewModel, IForm, IWorkflow>(form, form.Workflow);
                MagicModeViewModel =
                    _context.UiContext.ParameterizedViewModelFactory.CreateViewModel<FormMagicModeViewModel, IEditableFormViewModel>(this);
                // The fix-up view model is also stored on the shared context, and its open state
                // is forwarded to FormActions through MagicModeViewModelOnIsOpenChanged.
                _context.FormMagicMode = _magicMode;
                MagicModeViewModel.IsOpenChanged += MagicModeViewModelOnIsOpenChanged;

                ErrorInfo = BaseNodeDataErrorViewModel.CreateFormDataError(_context, form.RootNode, this);
                PresenceInfo = new PresenceInfoViewModel(_context, PresenceFormElement.ForDocument(ID));

                // One section view model per form section, in form order, each created with this
                // view model as its parent.
                Sections = new ObservableList<ISectionViewModel>(
                    form.Sections.Select(
                        x => _sectionViewModelFactory
                            .CreateViewModel(x, Context, this)));

                Form.OnLoadedInView();
                Form.PermissionsChanged += FormOnPermissionsChanged;
                // Each check runs right after its handler is attached, so a state already in
                // effect at open time, such as a form already marked deleted, is acted on as well
                // as later changes.
                CheckFormPermissions();

                Form.Form.DeleteStatusChanged += FormOnDeleteStatusChanged;
                ProcessFormDeleteStatus();

                Form.Form.FormStateChanged += FormOnFormStateChanged;
                CheckFormStateChange();
            }
            catch (Exception e)
            {
                // Any failure during setup logs the form id and navigates back with a toast; view
                // models built before the failure are released by CloseForm on navigating away or
                // in Destroy.
                _logger.LogError(e, "Failed to open form {id}", form?.Id);
                GoBackWithError(Resources.Records_FormOpenError);
            }
        }
    }

    private void MagicModeViewModelOnIsOpenChanged(object sender, EventArgs e)
    {
        // Passes the stage currently being fixed to the actions view model each time fix-up mode
        // opens or closes.
        FormActions?.MagicModeChanged(MagicModeViewModel.FixingIssuesForStage);
    }

    private bool IsNavigationRootId(string id)
    {
        // Searches top-level sections and the items of list sections for an entry whose ID
        // matches.
        var navigationRoot = FormExtensions.FindNavigationRootBySectionId(Sections, id);
        return navigationRoot is not null;
    }

    private void GoBackWithError(string errorMessage)
    {
        Context.ToastNotificationService.ShowError(errorMessage);
        GoBack();
    }

    /// <summary>
    /// The form may raise this event off the UI thread, so the check is queued onto the UI
    /// dispatcher before it touches view state.
    /// </summary>
    private async void FormOnPermissionsChanged(object sender, EventArgs e)
    {
        await Context.UiDispatchService.InvokeAsync(CheckFormPermissions);
    }

    private void CheckFormPermissions()
    {
        // Comparing with false means a null Form, where the check yields null, never triggers
        // navigation.
        if (Form?.HasReadPermissions == false && !_isDestroying)
        {
            _logger.LogInformation("Form {id} has had permissions revoked", Form.Form.Id);
            GoBackWithError(Resources.Workspace_PermissionError);
        }
    }

    private async void FormOnDeleteStatusChanged(object sender, EventArgs e)
    {
        await Context.UiDispatchService.InvokeAsync(ProcessFormDeleteStatus);
    }

    private void ProcessFormDeleteStatus()
    {
        // Any DeleteStatus other than Ok sends the user back, not only a completed deletion.
        if (Form?.Form is not null && Form.Form.DeleteStatus != DeleteStatus.Ok && !_isDestroying)
        {
            _logger.LogInformation("Form {id} has been marked for deletion", Form.Form.Id);
            GoBackWithError(Resources.Records_FormDeleted);
        }
    }

    private async void FormOnFormStateChanged(object sender, EventArgs e)
    {
        await Context.UiDispatchService.InvokeAsync(CheckFormStateChange);
    }

    private async void CheckFormStateChange()
    {
        if (Form?.Form?.MetaData.FormState.IsCancelledOrComplete() == true && !_isDestroying)
        {
            _logger.LogInformation("Form {id} state changed to {state}", Form.Form.Id, Form.Form.MetaData.FormState);
            // Navigates to the expanded view for the same form, asking for a new tab.
            await Context.NavigationService.NavigateFormExpandedViewAsync(_form.Form, openInNewTab: true);
        }
    }

    /// <summary>
    /// Detaches the three form event handlers before deactivating and destroying the form so no
    /// handler runs against it mid-teardown; each step checks for null and clears its field, so
    /// repeated calls do nothing extra.
    /// </summary>
    private void CloseForm()
    {
        if (Form?.Form is not null)
        {
            Form.PermissionsChanged -= FormOnPermissionsChanged;
            Form.Form.DeleteStatusChanged -= FormOnDeleteStatusChanged;
            Form.Form.FormStateChanged -= FormOnFormStateChanged;

            ((IRootNode)Form.Form).Deactivate();
            Form.Destroy();
            Form = null;
        }
        Sections?.ForEach(x => x.Destroy());
        Sections = null;
        FormActions?.Destroy();
        FormActions = null;
        if (MagicModeViewModel is not null)
        {
            MagicModeViewModel.IsOpenChanged -= MagicModeViewModelOnIsOpenChanged;
            MagicModeViewModel.Destroy();
            MagicModeViewModel = null;
        }
        ErrorInfo?.Destroy();
        ErrorInfo = null;
        if (PresenceInfo is not null)
        {
            PresenceInfo.ClearPresenceInfo();
            PresenceInfo.Destroy();
            PresenceInfo = null;
        }
    }

    public override void OnNavigatingFrom(IRegion region)
    {
        base.OnNavigatingFrom(region);
        CloseForm();
    }

    private void OnSectionAdded(FormSectionAddedMessage message)
    {
        if (IsFormMessage(message))
        {
            // A newly added section receives focus by its own id.
            _focusListeners?.ForEach(x => x.Invoke(message.SectionId));
        }
    }

    private void OnSectionRemoved(FormSectionRemovedMessage message)
    {
        // After a removal, focus moves to the removed section's parent node, except when that
        // parent is itself a navigation root in Sections.
        if (IsFormMessage(message) && !IsNavigationRootId(message.ParentNodeId))
        {
            _focusListeners?.ForEach(x => x.Invoke(message.ParentNodeId));
        }
    }

    private void OnSelectedSectionChanged()
    {
        // Nothing to report before a form has opened or after CloseForm has cleared these
        // properties.
        if (Form?.Form is null || PresenceInfo is null)
        {
            return;
        }

        // Read-only forms report presence in Readonly mode so the viewing mode matches what the
        // user can do.
        var presenceMode = Form.Form.IsReadOnly() ? PresenceMode.Readonly : PresenceMode.Default;

        // The selected section reports its own presence; with no selection, presence is reported
        // for the whole document instead.
        if (SelectedSection is not null)
        {
            SelectedSection.PresenceInfo.SendPresenceInfo(presenceMode);
        }
        else
        {
            PresenceInfo.SendPresenceInfo(presenceMode);
        }
    }

    private bool IsFormMessage(BaseFormMessage message)
    {
        // The messenger is shared between open forms, so messages are matched to this form by
        // comparing root nodes.
        return Equals(Form?.Form?.RootNode, message.RootNode);
    }

    public void RegisterForFocusRequest(Action<string> action)
    {
        // Registered callbacks stay until Destroy clears the list.
        _focusListeners.TryAdd(action);
    }

    public void SelectFirstEditableSection()
    {
        FormExtensions.SelectFirstVisibleEditableSection(Sections);
    }

    public override void Destroy()
    {
        // Teardown order: mark destroying, drop listeners and message subscriptions, then close
        // the form, and clear the context last.
        base.Destroy();
        _isDestroying = true;
        _focusListeners.Clear();
        _context.UiContext.Messenger.Unsubscribe<FormSectionAddedMessage>(OnSectionAdded);
        _context.UiContext.Messenger.Unsubscribe<FormSectionRemovedMessage>(OnSectionRemoved);
        CloseForm();
        Context = null;
    }

    /// <summary>
    /// Exposes the navigation Region through the explicit IFormViewModel member.
    /// </summary>
    IRegion IFormViewModel.Region => Region;
}
