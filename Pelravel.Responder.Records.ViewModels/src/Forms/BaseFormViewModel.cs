/*
 * Presents one IForm as a workspace list item. It subscribes to the form's sync, workflow, to-do,
 * permission, editing, receive-status and last-modified notifications and turns them into bindable
 * properties and ItemChanged events. InitializeForm must run before the item is used, and Destroy
 * removes the same subscriptions and destroys the menu items. Handlers pass their work through the
 * context's dispatch service before touching properties, and sync and status values are computed
 * only after OnLoadedInView. Menu items combine a lazily created to-do override entry with the
 * form's workflow user actions, filtered to a small allowed set and cached until the workflow
 * state changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Header;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.CommonViewModels;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Attributes;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.FormAction;
using Pelravel.Responder.Records.Services.Model.Workflow;
using Pelravel.Responder.Records.ViewModels.Forms.Actions;
using Pelravel.Responder.Records.ViewModels.MenuItems;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Properties;
using Pelravel.Responder.Records.ViewModels.Workspace;

namespace Pelravel.Responder.Records.ViewModels.Forms
{
    /// <summary>
    /// The form is attached later through InitializeForm, not in the constructor, so most members
    /// depend on that call having been made.
    /// </summary>
    public class BaseFormViewModel : LoggingBaseViewModel, IWorkspaceItem, ITrackIsLoaded, IDestructible, ISyncStatusSummaryListener

    {
        private readonly ILoggerFactory _loggerFactory;
        private readonly IUiContext _context;
        private readonly IFormActionViewModelFactory _formActionViewModelFactory;

        private IForm _form;
        private SyncStatus _syncIndicator;
        private SimplifiedWorkflowState _workflowState;
        private DateTimeOffset? _statusTimestamp;
        private string _statusLabel;
        private bool _hasStatus;
        private bool _isLoadedInView;
        private bool _hasReadPermissions;
        private ActionCommand _overrideToDoAction;
        /// <summary>
        /// The override command and its menu entry are each created on first use and then reused
        /// for the life of this view model.
        /// </summary>
        private ToDoItemMenuItemViewModel _overrideToDoMenuItem;
        /// <summary>
        /// A null value means the list must be rebuilt on the next read, which
        /// FormOnWorkflowStateChanged forces by clearing it.
        /// </summary>
        private IEnumerable<MenuItemViewModel> _workflowUserActionMenuItems;
        /// <summary>
        /// Set by Destroy so that reading the menu items during teardown never builds new ones.
        /// </summary>
        private bool _isDestroying;
        /// <summary>
        /// True only when this instance called Form.Activate, so Destroy deactivates only forms it
        /// activated itself.
        /// </summary>
        private bool _formActivated;
        /// <summary>
        /// Only these UI action types pass IsAllowedAction; all other UI actions are left out of
        /// the menu.
        /// </summary>
        private static readonly List<UIActionType> s_allowedUiActionTypes = new List<UIActionType> { UIActionType.Help, UIActionType.AddAlert };

        /// <summary>
        /// Only these workflow action types pass IsAllowedAction; every other workflow action is
        /// filtered out.
        /// </summary>
        private static readonly List<WorkflowActionType> s_allowedWorkflowActions =
            new List<WorkflowActionType>
        {
            WorkflowActionType.Valid,
            WorkflowActionType.Void
        };

        public event EventListener<IWorkspaceItem> ItemChanged;

        /// <summary>
        /// Only this constructor receives an action factory; the protected one leaves it null,
        /// which makes the workflow action menu empty.
        /// </summary>
        public BaseFormViewModel(ILogger<BaseFormViewModel> logger, ILoggerFactory loggerFactory, IUiContext context, IFormActionViewModelFactory formActionViewModelFactory)
                    : this(logger as ILogger, loggerFactory, context)
        {
            _formActionViewModelFactory = formActionViewModelFactory;
        }

        protected BaseFormViewModel(ILogger logger, ILoggerFactory loggerFactory, IUiContext context)
            : base(logger)
        {
            _loggerFactory = loggerFactory;
            _context = context;
        }

        /// <summary>
        /// Each subscription made here is removed again in Destroy. Permissions are read at once,
        /// while the sync and status refresh does nothing until the item is loaded in view.
        /// </summary>
        protected void InitializeForm(IForm form)
        {
            _form = form;

            _form.SyncStatusSummary.RegisterForStateChange(this);
            _form.TimelineValueChanged += OnTimelineValueChanged;
            _form.Workflow.WorkflowStateChanged += FormOnWorkflowStateChanged;
            _form.IsToDoChanged += FormOnIsToDoChanged;
            _form.MetaData.PermissionsChanged += MetaDataOnPermissionChanged;
            _form.EditingComplete += FormOnEditingComplete;
            _form.ReceiveStatusChanged += FormOnReceiveStatusChanged;
            _form.MetaData.LastModifiedTimestampChanged += FormOnLastModifiedChanged;

            UpdatePermissions();

            UpdateSyncIfActive();
        }

        public event EventHandler PermissionsChanged;

        /// <summary>
        /// Returns this instance so the call can be chained where the item is created.
        /// </summary>
        public IWorkspaceItem InitialiseFilter(WorkspaceFilter filter)
        {
            Filter = filter;

            return this;
        }

        /// <summary>
        /// Yields the to-do override entry first, only when the form allows overriding, followed by
        /// the allowed workflow actions. As an iterator, it is evaluated again on each enumeration.
        /// </summary>
        public virtual IEnumerable<MenuItemViewModel> MenuItemViewModels
        {
            get
            {
                if (_form.IsToDoOverridable)
                    yield return _overrideToDoMenuItem ?? (_overrideToDoMenuItem = CreateToDoMenuItem());

                foreach (var item in WorkflowUserActionsMenuItems)
                {
                    yield return item;
                }
            }

        }

        private ToDoItemMenuItemViewModel CreateToDoMenuItem()
        {
            // need to pass in the override command
            return new ToDoItemMenuItemViewModel(_loggerFactory.CreateLogger<MenuItemViewModel>(), this, _context, OverrideToDoCommand);
        }

        private IEnumerable<MenuItemViewModel> WorkflowUserActionsMenuItems
        {
            get
            {                
                // Without a factory no action can be built, so an empty list is returned and
                // nothing is cached.
                if (_formActionViewModelFactory == null)
                    return new List<MenuItemViewModel>();

                // During teardown only existing items are returned, so Destroy never creates items
                // just to destroy them.
                if (_isDestroying)
                    return _workflowUserActionMenuItems ?? new List<MenuItemViewModel>();

                // Filters the form's user actions with IsAllowedAction, builds a view model for
                // each one and keeps only those that are menu items. The list is cached, so
                // repeated reads yield the same instances.
                return _workflowUserActionMenuItems ?? (_workflowUserActionMenuItems =
                           _form.Workflow.UserActions.Where(IsAllowedAction)
                               .Select(x => _formActionViewModelFactory.CreateActionViewModel(_form, x))
                               .OfType<MenuItemViewModel>().ToList());
            }
        }

        /// <summary>
        /// UI actions pass when their type is Help or AddAlert, and workflow actions when it is
        /// Valid or Void. Any other kind of action returns false.
        /// </summary>
        private static bool IsAllowedAction(IFormAction formAction)
        {
            switch (formAction)
            {
                case IUIFormAction uiAction: return s_allowedUiActionTypes.Contains(uiAction.ActionType);
                case IWorkflowAction w: return s_allowedWorkflowActions.Contains(w.ActionType);
                default: return false;
            }
        }

        public IUiContext Context => _context;

        public IForm Form => _form;

        public string Title => _form.TimelineTitle;

        public string Label => _form.Label;

        public WorkspaceFilter Filter { get; private set; }

        public string Id => _form.Id;

        public string ClientId => _form.ClientId;

        public DateTimeOffset? CreationDateTimeOffset => _form.MetaData?.CreationDateTimeOffset?.ToLocalTime();

        public virtual string Timestamp => _form.MetaData.CreationDateTimeOffset?.LocalDateTime.ToTimeDisplayValue();

        public DateTimeOffset? LastModifiedDateTime => _form.MetaData.LastModifiedTimestamp;

        /// <summary>
        /// Local calendar day of creation. For example, two forms created at different times on the
        /// same local day get the same value.
        /// </summary>
        public virtual DateTimeOffset? GroupedDateTime => _form.MetaData.CreationDateTimeOffset?.ToLocalTime().Date;

        public virtual DateTimeOffset? CreatedDateTime => _form.MetaData.CreationDateTimeOffset?.ToLocalTime();

        public async void NavigateEdit()
        {
            await _context.NavigationService.NavigateFormExpandedViewAsync(_form);
        }

        /// <summary>
        /// A timeline change can alter TimelineTitle, so Title is raised again through the dispatch
        /// service.
        /// </summary>
        private void OnTimelineValueChanged(object sender, EventArgs e)
        {
            _context.DispatchService.InvokeAsync(() => RaisePropertyChanged(nameof(Title)));
        }

        /// <summary>
        /// Called by the sync summary that was registered in InitializeForm. The indicator is
        /// refreshed through the dispatch service.
        /// </summary>
        public void OnSyncStatusChanged(ISyncStatusSummary item)
        {
            _context.DispatchService.InvokeAsync(UpdateSyncIndicator);
        }

        /// <summary>
        /// Marks the item as shown and runs the first sync and status refresh, which InitializeForm
        /// skipped.
        /// </summary>
        public void OnLoadedInView()
        {
            _isLoadedInView = true;

            UpdateSyncIfActive();
        }

        // Change (override or revert) ToDo
        public bool IsToDo => Form.IsToDo;

        public bool IsToDoOverridable => Form.IsToDoOverridable;

        public ActionCommand OverrideToDoCommand => _overrideToDoAction ?? (_overrideToDoAction = new ActionCommand(OverrideToDo));

        /// <summary>
        /// Toggles the flag: a to-do form is overridden to not to-do, and the other way round.
        /// </summary>
        private void OverrideToDo()
        {
            _form.OverrideToDo(!IsToDo);
        }

        public string StatusLabel
        {
            get => _statusLabel;
            private set => SetProperty(ref _statusLabel, value);
        }

        public DateTimeOffset? StatusTimestamp
        {
            get => _statusTimestamp;
            private set => SetProperty(ref _statusTimestamp, value);
        }

        /// <summary>
        /// Recomputed in UpdateStatus; true whenever a label or a timestamp is present.
        /// </summary>
        public bool HasStatus => _hasStatus;

        public SyncStatus SyncIndicator
        {
            get => _syncIndicator;
            private set
            {
                // Visibility depends on the indicator, so its change is raised only when the value
                // actually changed.
                if (SetPropertyAndLog(ref _syncIndicator, value))
                    RaisePropertyChanged(nameof(IsSyncIndicatorVisible));
            }
        }

        /// <summary>
        /// Hidden for local-only forms; any other sync status shows the indicator.
        /// </summary>
        public bool IsSyncIndicatorVisible => _syncIndicator != SyncStatus.Local;

        public SimplifiedWorkflowState WorkflowState
        {
            get => _workflowState;
            set => SetPropertyAndLog(ref _workflowState, value);
        }

        public bool HasReadPermissions
        {
            get => _hasReadPermissions;
            private set
            {
                // PermissionsChanged fires only on a real change, not on every refresh.
                if (SetProperty(ref _hasReadPermissions, value))
                    PermissionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool IsLawIncident => _form.MetaData.FormCategory == FormCategory.Law;

        /// <summary>
        /// Does nothing until OnLoadedInView has run. After that it refreshes the sync indicator,
        /// the workflow indicator and the status text together.
        /// </summary>
        private void UpdateSyncIfActive()
        {
            if (!_isLoadedInView) return;

            UpdateSyncIndicator();
            UpdateStatusIndicator();
            UpdateStatusText();
        }

        /// <summary>
        /// A workflow change can alter both the status and the available user actions. The cached
        /// menu list is therefore dropped and MenuItemViewModels raised, so the next read rebuilds
        /// it.
        /// </summary>
        private void FormOnWorkflowStateChanged(object sender, EventArgs e)
        {
            UpdateStatusIfActiveAsync();
            _workflowUserActionMenuItems = null;
            RaisePropertyChanged("MenuItemViewModels");
        }

        private Task UpdateStatusIfActiveAsync()
        {
            return _context.DispatchService.InvokeAsync(UpdateStatusIfActive);
        }

        private void UpdateSyncIndicator()
        {
            SyncIndicator = _form.SyncStatusSummary.SyncStatus;
        }

        /// <summary>
        /// Uses the same loaded-in-view gate as UpdateSyncIfActive but leaves the sync indicator
        /// untouched.
        /// </summary>
        private void UpdateStatusIfActive()
        {
            if (!_isLoadedInView) return;

            UpdateStatusIndicator();
            UpdateStatusText();
        }

        /// <summary>
        /// Maps the workflow state, and for submitted forms the sent status, to a resource label
        /// and the timestamp shown beside it. States with nothing to show clear both, and unlisted
        /// values throw ArgumentOutOfRangeException.
        /// </summary>
        private void UpdateStatusText()
        {
            if(_form == null)
                return;

            switch (_form.Workflow.WorkflowState.State)
            {
                case ClientFormState.Local:
                    // Local forms show the draft label only in a share workflow.
                    if (_form.Workflow.IsShareWorkflow)
                    {
                        UpdateStatus(Resources.Records_StateSummaryDraft, _form.MetaData.LastModifiedTimestamp);
                    }
                    else
                    {
                        ResetStatusText();
                    }
                    break;
                case ClientFormState.Merge:
                    // When the server holds this version, the merge label is shown with the last
                    // modified time; otherwise the share label is shown without a time.
                    if (_form.MetaData.IsThisVersionOnServer())
                    {
                        UpdateStatus(Resources.Records_StateSummaryMerge, _form.MetaData.LastModifiedTimestamp);
                    }
                    else
                    {
                        UpdateStatus(Resources.Records_StateSummaryShare);
                    }
                    break;
                case ClientFormState.Cancel:
                    UpdateStatus(Resources.Records_StateSummaryCancel, _form.MetaData.LastModifiedTimestamp);
                    break;
                case ClientFormState.Issue:
                    UpdateStatus(Resources.Records_StateSummaryIssue, _form.MetaData.IssuedDateTimeOffset);
                    break;
                case ClientFormState.Submit:
                    switch(_form.Workflow.SentStatus)
                    {
                        // A submitted form with no sent status yet shows nothing.
                        case null:
                            ResetStatusText();
                            break;
                        case CurrentStateSentStatus.PendingEvidence:
                            UpdateStatus(Resources.Records_StateSummaryEvidencePending);
                            break;
                        case CurrentStateSentStatus.PendingQueued:
                            UpdateStatus(Resources.Records_StateSummarySubmitting);
                            break;
                        case CurrentStateSentStatus.Sent:
                            UpdateStatus(Resources.Records_StateSummarySubmit, _form.MetaData.SentToCCRecordsTimestamp);
                            break;
                        case CurrentStateSentStatus.RmsReceived:
                            // Text from the on-premises workflow takes precedence and is formatted
                            // into the label with no time. Otherwise, forms that are not calls for
                            // service show the acknowledged time, and calls for service show
                            // nothing.
                            if (!string.IsNullOrEmpty(_form.MetaData.OnPremWorkflowStatus))
                            {
                                UpdateStatus(Resources.Records_StateRmsStatus, null, _form.MetaData.OnPremWorkflowStatus);
                            }
                            else if (_form.MetaData.FormCategory != FormCategory.CallForService)
                            {
                                UpdateStatus(Resources.Records_StateSummaryAcknowledged,
                                    _form.MetaData.AcknowledgedTimestamp);
                            }
                            else
                            {
                                ResetStatusText();
                            }
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                    break;
                case ClientFormState.Launched:
                case ClientFormState.Requested:
                case ClientFormState.Fulfilled:
                case ClientFormState.Closed:
                    ResetStatusText();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        private void ResetStatusText()
        {
            UpdateStatus(null);
        }

        /// <summary>
        /// Example: ResetStatusText passes only null, so label and timestamp both become null and
        /// HasStatus turns false. The Sent case supplies both, so HasStatus turns true.
        /// </summary>
        private void UpdateStatus(string label, DateTimeOffset? timestamp = null, string labelParams = null)
        {
            StatusLabel = GenerateStatusLabel(label, labelParams);
            StatusTimestamp = timestamp?.ToLocalTime();

            SetProperty(ref _hasStatus, _statusLabel != null || _statusTimestamp != null, nameof(HasStatus));
        }

        /// <summary>
        /// With parameters, the text fills the label's {0} placeholder through string.Format; with
        /// null or empty parameters the label is returned unchanged.
        /// </summary>
        private static string GenerateStatusLabel(string label, string labelParams)
        {
            return string.IsNullOrEmpty(labelParams) ? label : string.Format(label, labelParams);
        }

        /// <summary>
        /// Collapses the detailed state. Local and Issue become Incomplete, while Merge and a
        /// Submit still waiting on evidence or the queue become Pending. Everything else, including
        /// a missing state, becomes Other.
        /// </summary>
        private void UpdateStatusIndicator()
        {
            switch (_form.Workflow.WorkflowState?.State)
            {
                case ClientFormState.Local:
                case ClientFormState.Issue:
                    WorkflowState = SimplifiedWorkflowState.Incomplete;
                    break;
                case ClientFormState.Submit when (_form.Workflow.SentStatus == CurrentStateSentStatus.PendingEvidence || _form.Workflow.SentStatus == CurrentStateSentStatus.PendingQueued):
                case ClientFormState.Merge:
                    WorkflowState = SimplifiedWorkflowState.Pending;
                    break;
                default:
                    WorkflowState = SimplifiedWorkflowState.Other;
                    break;
            }
        }

        private void MetaDataOnPermissionChanged(object sender, EventArgs e)
        {
            _context.DispatchService.InvokeAsync(UpdatePermissions);
        }

        /// <summary>
        /// With no form the result is false, so read permission is never assumed.
        /// </summary>
        private void UpdatePermissions()
        {
            HasReadPermissions = _form?.MetaData.HasReadPermissions ?? false;
        }

        public bool ContainsTextFilter(string textFilter)
        {
            return _form.ContainsText(textFilter);
        }

        private void FormOnIsToDoChanged(object sender, EventArgs e)
        {
            _context.DispatchService.InvokeAsync(() =>
            {
                OnItemChanged();

                RaisePropertyChanged(nameof(IsToDo));
            });
        }

        /// <summary>
        /// Only the ViewedLocal status notifies listeners; other receive statuses are ignored.
        /// </summary>
        private void FormOnReceiveStatusChanged(object sender, EventArgs e)
        {
            if (_form.ReceiveStatus == ReceiveStatus.ViewedLocal)
                _context.DispatchService.InvokeAsync(OnItemChanged);
        }

        private void FormOnEditingComplete(object sender, EventArgs e)
        {
            _context.DispatchService.InvokeAsync(OnItemChanged);
        }

        private void FormOnLastModifiedChanged(object sender, EventArgs e)
        {
            _context.DispatchService.InvokeAsync(() =>
            {
                RaisePropertyChanged(nameof(LastModifiedDateTime));
                OnItemChanged();
            });
        }

        /// <summary>
        /// Shared by the to-do, editing, receive-status and last-modified handlers to raise
        /// ItemChanged with this item.
        /// </summary>
        private void OnItemChanged()
        {
            ItemChanged?.Invoke(this);
        }

        /// <summary>
        /// Activates only a form that has no activation reason yet, so an already active form keeps
        /// its reason. It also records that this instance performed the activation.
        /// </summary>
        public void ActivateIfNotActive(ActivationReason reason)
        {
            if (Form != null && !Form.ActivationReason.HasValue)
            {
                _formActivated = true;
                Form.Activate(reason);
            }
        }

        private void DeActivateIfActivated()
        {
            if (_formActivated)
            {
                Form.Deactivate();
            }
        }

        /// <summary>
        /// Reverses InitializeForm. _isDestroying is set first, so enumerating MenuItemViewModels
        /// destroys only items that already exist. The form is deactivated last, and only if this
        /// instance activated it.
        /// </summary>
        public virtual void Destroy()
        {
            _isDestroying = true;
            _form.SyncStatusSummary.UnRegisterForStateChange(this);
            _form.TimelineValueChanged -= OnTimelineValueChanged;
            _form.Workflow.WorkflowStateChanged -= FormOnWorkflowStateChanged;
            _form.IsToDoChanged -= FormOnIsToDoChanged;
            _form.MetaData.PermissionsChanged -= MetaDataOnPermissionChanged;
            _form.EditingComplete -= FormOnEditingComplete;
            _form.ReceiveStatusChanged -= FormOnReceiveStatusChanged;
            _form.SaveStatusChanged -= FormOnLastModifiedChanged;
            _form.MetaData.LastModifiedTimestampChanged -= FormOnLastModifiedChanged;
            MenuItemViewModels?.ForEach(x => x.Destroy());

            DeActivateIfActivated();
        }
    }
}
