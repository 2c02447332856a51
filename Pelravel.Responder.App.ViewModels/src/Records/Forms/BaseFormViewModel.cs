/*
 * Presents one form as a workspace list item and derives its visible state from the form's
 * workflow, metadata and sync summary. InitializeForm binds the form and subscribes to its change
 * events. Each handler passes its work to the dispatch service, which then refreshes bound
 * properties or raises ItemChanged. Status and sync values are recomputed only once OnLoadedInView
 * has set the loaded flag. Menu items are built on first read and cached until a workflow change
 * discards them. Destroy needs a prior InitializeForm, since it dereferences the form to
 * unsubscribe, tear down menus and deactivate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.FormAction;
using Pelravel.Responder.App.Services.Records.Model.Workflow;
using Pelravel.Responder.App.ViewModels.Records.Forms.Actions;
using Pelravel.Responder.App.ViewModels.Records.MenuItems;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.App.ViewModels.Records.Workspace;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Node;
using Pelravel.Responder.Core.GatewayClients.Generated.Records;
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;

namespace Pelravel.Responder.App.ViewModels.Records.Forms
{
    /// <summary>
    /// Base forms view model
    /// </summary>
    public class BaseFormViewModel : BaseLoggingViewModel,
        IWorkspaceItem, IInitialiseWorkspaceFilter, ISyncStatusSummaryListener
    {
        /// <summary>
        /// UI actions pass IsAllowedAction only when their type is in this list, so a UI action of
        /// any other type never appears in the menu.
        /// </summary>
        private static readonly List<UIActionType> s_allowedUiActionTypes = [UIActionType.Info, UIActionType.Duplicate];
        /// <summary>
        /// Workflow actions pass IsAllowedAction only when their type is in this list; any other
        /// workflow action type is filtered out of the menu.
        /// </summary>
        private static readonly List<WorkflowActionType> s_allowedWorkflowActions = [WorkflowActionType.Cancel, WorkflowActionType.Restore, WorkflowActionType.Share];
        private readonly ILoggerFactory _loggerFactory;
        private readonly IFormActionViewModelFactory _formActionViewModelFactory;
        private IForm _form;
        private SyncStatus _syncIndicator;
        private SimplifiedWorkflowState _workflowState;
        private DateTimeOffset? _statusTimestamp;
        private string _statusLabel;
        private bool _hasStatus;
        private bool _isLoadedInView;
        private bool _hasReadPermissions;
        private ActionCommandBase _overrideToDoAction;
        private LoggingActionCommand _editCommand;
        private ToDoItemMenuItemViewModel _overrideToDoMenuItem;
        /// <summary>
        /// Cached menu items built from the form's workflow user actions; null means they are
        /// rebuilt on the next read, which happens after each workflow state change.
        /// </summary>
        private IEnumerable<MenuItemViewModel> _workflowUserActionMenuItems;
        /// <summary>
        /// Set at the start of Destroy so that reading the workflow menu items during teardown
        /// returns the cache instead of asking the factory for new view models.
        /// </summary>
        private bool _isDestroying = false;
        /// <summary>
        /// True only when ActivateIfNotActive activated the form itself, so Destroy deactivates
        /// just the forms this object activated.
        /// </summary>
        private bool _formActivated;
        private WorkspaceFilter _filter;
        private IncidentFolderViewModel _parentFolder;
        private INavigationContext _navigationContext;

        /// <summary>
        /// Raised after to-do, editing-complete, successful-receive and last-modified changes so
        /// the owning list can re-sort or re-filter this item.
        /// </summary>
        public event EventListener<IWorkspaceItem> ItemChanged;
        /// <summary>
        /// Raised only when HasReadPermissions actually changes value, because the setter checks
        /// SetProperty's result first.
        /// </summary>
        public event EventHandler PermissionsChanged;

        /// <summary>
        /// With this constructor the factory is set, so the menu can include workflow user actions.
        /// </summary>
        public BaseFormViewModel(ILogger<BaseFormViewModel> logger, ILoggerFactory loggerFactory, IUiContext uiContext,  IFormActionViewModelFactory formActionViewModelFactory) 
            : this(logger, loggerFactory, uiContext)
        {
            _formActionViewModelFactory = formActionViewModelFactory;
        }

        /// <summary>
        /// This path leaves the action factory null, so WorkflowUserActionsMenuItems always yields
        /// an empty list for such instances.
        /// </summary>
        protected BaseFormViewModel(ILogger<BaseFormViewModel> logger, ILoggerFactory loggerFactory, IUiContext uiContext)
            : base(logger, uiContext)
        {
            _loggerFactory = loggerFactory;
        }

        /// <summary>
        /// Must run before any member that reads the form. Every subscription made here has a
        /// matching removal in Destroy.
        /// </summary>
        protected void InitializeForm(IForm form, INavigationContext navigationContext)
        {
            _form = form;
            _navigationContext = navigationContext;
            _form.SyncStatusSummary.RegisterForStateChange(this);
            _form.TimelineValueChanged += OnTimelineValueChanged;
            _form.Workflow.WorkflowStateChanged += FormOnWorkflowStateChanged;
            _form.IsToDoChanged += FormOnIsToDoChanged;
            _form.MetaData.PermissionsChanged += MetaDataOnPermissionChanged;
            _form.EditingComplete += FormOnEditingComplete;
            _form.SyncManager.ReceiveStatusChanged += FormOnReceiveStatusChanged;
            _form.MetaData.LastModifiedTimestampChanged += FormOnLastModifiedChanged;
            _form.ServerWorkflowStateChanged += FormOnServerWorkflowStateChanged;
            // Reads permissions once up front, since the permission handler only fires on later
            // changes.
            UpdatePermissions();
            // Does nothing until OnLoadedInView has run; a view that is already loaded gets its
            // sync and status values filled here.
            UpdateSyncIfActive();
        }

        /// <inheritdoc />
        public void InitialiseFilter(WorkspaceFilter filter)
        {
            Filter = filter;
        }

        /// <summary>
        /// The getter is an iterator, so it runs again on each enumeration. The to-do item comes
        /// first, and only while the form allows overriding to-do; it is created once and reused.
        /// The workflow action items follow.
        /// </summary>
        public IEnumerable<MenuItemViewModel> MenuItemViewModels
        {
            get
            {
                if (_form.IsToDoOverridable)
                {
                    yield return _overrideToDoMenuItem ?? (_overrideToDoMenuItem = CreateToDoMenuItem());
                }

                foreach (var item in WorkflowUserActionsMenuItems)
                {
                    yield return item;
                }
            }
        }

        private ToDoItemMenuItemViewModel CreateToDoMenuItem()
        {
            return new ToDoItemMenuItemViewModel(_loggerFactory.CreateLogger<ToDoItemMenuItemViewModel>(),
                this, _uiContext, OverrideToDoCommand);
        }

        /// <summary>
        /// Returns an empty list when there is no factory. Otherwise it filters the form's user
        /// actions through IsAllowedAction and turns each into a view model. OfType drops any
        /// result that is not a MenuItemViewModel, including null. The list is cached.
        /// </summary>
        private IEnumerable<MenuItemViewModel> WorkflowUserActionsMenuItems
        {
            get
            {
                if (_formActionViewModelFactory == null)
                {
                    return new List<MenuItemViewModel>();
                }
                
                if (_isDestroying)
                {
                    return _workflowUserActionMenuItems ?? new List<MenuItemViewModel>();
                }

                return _workflowUserActionMenuItems ?? (_workflowUserActionMenuItems = _form.Workflow.UserActions.Where(IsAllowedAction)
                        .Select(x => _formActionViewModelFactory.CreateActionViewModel(_form, x, _navigationContext)).OfType<MenuItemViewModel>().ToList());
            }
        }

        private static bool IsAllowedAction(IFormAction formAction)
        {
            // Pattern match on the action's kind: UI and workflow actions are checked against
            // their own allowed type lists, and any other action kind is rejected.
            return formAction switch
            {
                IUIFormAction uiAction => s_allowedUiActionTypes.Contains(uiAction.ActionType),
                IWorkflowAction workflowAction => s_allowedWorkflowActions.Contains(workflowAction.ActionType),
                _ => false
            };
        }

        public IForm Form => _form;
        public WorkspaceItemType ItemType => WorkspaceItemType.Form;
        public string Title => _form.TimelineTitle;
        public string Label => _form.Label;
        public string Id => _form.Id;
        public string ClientId => _form.ClientId;
        public DateTimeOffset? LastModifiedDateTime => _form.MetaData.LastModifiedTimestamp;
        /// <summary>
        /// Converts the creation time to local time before taking the date. For a form created at
        /// 23:30 UTC, viewed at UTC+2, this is 01:30 the next day, so it groups under the next
        /// day's local midnight. A missing creation time gives null.
        /// </summary>
        public virtual DateTimeOffset? GroupedDateTime => _form.MetaData.CreationDateTimeOffset?.ToLocalTime().Date;
        public virtual DateTimeOffset? CreatedDateTime => _form.MetaData.CreationDateTimeOffset?.ToLocalTime();

        public WorkspaceFilter Filter
        {
            get { return _filter; }
            private set
            {
                SetProperty(ref _filter, value);
            }
        }

        public IncidentFolderViewModel ParentFolder
        {
            get => _parentFolder;
            private set
            {
                SetProperty(ref _parentFolder, value);
            }
        }
        public bool IsToDo => Form.IsToDo;

        /// <summary>
        /// Both commands are created on first access and reused, so the menu item and the view bind
        /// to a single instance.
        /// </summary>
        private ActionCommandBase OverrideToDoCommand => _overrideToDoAction ??= CreateCommand(UserAction.RecordsOverrideToDoCommand, OverrideToDo);
        public ActionCommandBase EditCommand => _editCommand ??= CreateCommand(UserAction.RecordsEditCommand, NavigateEdit);

        public string StatusLabel
        {
            get => _statusLabel;
            private set
            {
                SetProperty(ref _statusLabel, value);
            }
        }

        public DateTimeOffset? StatusTimestamp
        {
            get => _statusTimestamp;
            private set
            {
                SetProperty(ref _statusTimestamp, value);
            }
        }

        /// <summary>
        /// Stored by UpdateStatus and true when either a label or a timestamp is present.
        /// </summary>
        public bool HasStatus => _hasStatus;

        public SyncStatus SyncIndicator
        {
            get { return _syncIndicator; }
            private set
            {
                // The visibility property depends on this value, so it is raised only when the
                // indicator has really changed.
                if (SetPropertyAndLog(ref _syncIndicator, value))
                {
                    RaisePropertyChanged(nameof(IsSyncIndicatorVisible));
                }
            }
        }

        /// <summary>
        /// The indicator is hidden only for SyncStatus.Synced; every other status shows it.
        /// </summary>
        public bool IsSyncIndicatorVisible => _syncIndicator != SyncStatus.Synced;

        public SimplifiedWorkflowState WorkflowState
        {
            get => _workflowState;
            set
            {
                SetPropertyAndLog(ref _workflowState, value);
            }
        }

        public bool HasReadPermissions
        {
            get => _hasReadPermissions;

            private set
            {
                if (SetProperty(ref _hasReadPermissions, value))
                {
                    PermissionsChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public void NavigateEdit()
        {
            // Opens the form's expanded view in the workspace region through the navigation
            // service.
            _uiContext.NavigationService.NavigateFormExpandedViewAsync(_form, "WorkspaceRegion", null, true);
        }

        public void NavigateEditInDialog()
        {
            _uiContext.ShowFormExpandedDialog(Form);
        }

        public void SetParentFolder(IncidentFolderViewModel parentFolder)
        {
            ParentFolder = parentFolder;
        }

        private void OnTimelineValueChanged(object sender, EventArgs e)
        {
            // Only the title depends on the timeline value, so only that property is re-announced,
            // through the dispatch service like the other form handlers.
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                RaisePropertyChanged(nameof(Title));
            });
        }

        public void OnSyncStatusChanged(ISyncStatusSummary item)
        {
            // The summary passed in is ignored; UpdateSyncIndicator rereads the bound form's own
            // summary.
            _uiContext.DispatchService.InvokeAsync(UpdateSyncIndicator);
        }

        public void OnLoadedInView()
        {
            // Setting this flag before the refresh lets UpdateSyncIfActive and
            // UpdateStatusIfActive do their work from now on.
            _isLoadedInView = true;
            UpdateSyncIfActive();
        }

        private void OverrideToDo()
        {
            // Flips the form's current to-do value. The view updates when the form raises
            // IsToDoChanged.
            _form.OverrideToDo(!_form.IsToDo);
        }

        /// <summary>
        /// Refreshes sync, workflow state and status text together, and only for a view that is
        /// already loaded.
        /// </summary>
        private void UpdateSyncIfActive()
        {
            if (_isLoadedInView)
            {
                UpdateSyncIndicator();
                UpdateStatusIndicator();
                UpdateStatusText();
            }
        }

        private void FormOnWorkflowStateChanged(object sender, EventArgs e)
        {
            // The state change and the menu rebuild are both routed through the dispatch service.
            _uiContext.DispatchService.InvokeAsync(UpdateStatusAndMenuItems);
        }
        
        private void UpdateStatusAndMenuItems()
        {
            UpdateStatusIfActive();
            // Cached action view models are destroyed and dropped, so the next read of
            // MenuItemViewModels builds them again from the form's current user actions. Raising
            // the change makes bound menus re-enumerate.
            _workflowUserActionMenuItems?.ForEach(x => x.Destroy());
            _workflowUserActionMenuItems = null;
            RaisePropertyChanged(nameof(MenuItemViewModels));
        }
        
        private void UpdateSyncIndicator()
        {
            SyncIndicator = _form.SyncStatusSummary.SyncStatus;
        }

        /// <summary>
        /// Unlike UpdateSyncIfActive, this leaves the sync indicator alone, since workflow changes
        /// do not affect it.
        /// </summary>
        private void UpdateStatusIfActive()
        {
            if (_isLoadedInView)
            {
                UpdateStatusIndicator();
                UpdateStatusText();
            }
        }
        
        /// <summary>
        /// Chooses the status label and timestamp from the workflow state. For Shared, the label and
        /// last-modified time are shown only when this version is on the server; otherwise the
        /// share label is shown. States not listed throw ArgumentOutOfRangeException.
        /// </summary>
        private void UpdateStatusText()
        {
            if (_form == null)
            {
                return;
            }
            
            switch (_form.Workflow.WorkflowState.State)
            {
                case ClientFormState.Draft:
                    ResetStatusText();
                    break;
                case ClientFormState.Shared:
                    if (_form.MetaData.IsThisVersionOnServer())
                    {
                        UpdateStatus(Resources.Records_StateSummaryMerge, _form.MetaData.LastModifiedTimestamp);
                    }
                    else
                    {
                        UpdateStatus(Resources.Records_StateSummaryShare);
                    }

                    break;
                case ClientFormState.Cancelled:
                    UpdateStatus(Resources.Records_StateSummaryCancel, _form.MetaData.LastModifiedTimestamp);
                    break;
                case ClientFormState.Issued:
                    UpdateStatus(Resources.Records_StateSummaryIssue, _form.MetaData.IssuedDateTimeOffset);
                    break;
                case ClientFormState.Completed:
                    // A Completed form without a sent status shows no status text.
                    if (_form.Workflow.SentStatus != null)
                    {
                        switch (_form.Workflow.SentStatus.Value)
                        {
                            // Each sent status maps to its own label. Only Sent carries a
                            // timestamp, the time it was sent to records, and an unlisted value
                            // throws.
                            case CurrentStateV3SentStatus.Unknown:
                                UpdateStatus(Resources.Records_StateSummaryEvidencePending);
                                break;
                            case CurrentStateV3SentStatus.Queued:
                                UpdateStatus(Resources.Records_StateSummarySubmitting);
                                break;
                            case CurrentStateV3SentStatus.Sent:
                                UpdateStatus(Resources.Records_StateSummarySubmit, _form.MetaData.SentToCCRecordsTimestamp);
                                break;
                            case CurrentStateV3SentStatus.Received:
                                // For received forms, the on-premises workflow status is tried
                                // first, then the cloud state title, then the acknowledged time
                                // when the form info asks for it. The first one present is
                                // formatted into the status label.
                                if (!string.IsNullOrEmpty(_form.MetaData.OnPremWorkflowStatus))
                                {
                                    UpdateStatus(Resources.Records_StateRmsStatus, null,
                                        _form.MetaData.OnPremWorkflowStatus);
                                }
                                else if (!string.IsNullOrEmpty(_form.MetaData.CloudWorkflowStateTitle))
                                {
                                    UpdateStatus(Resources.Records_StateRmsStatus, null, 
                                        _form.MetaData.CloudWorkflowStateTitle);
                                }
                                else if (_form.FormInfo.ShowAcknowledgedTimestamp)
                                {
                                    UpdateStatus(Resources.Records_StateSummaryAcknowledged, _form.MetaData.AcknowledgedTimestamp);
                                }
                                else
                                {
                                    ResetStatusText();
                                }

                                break;
                            default:
                                throw new ArgumentOutOfRangeException();
                        }
                    }
                    else
                    {
                        ResetStatusText();
                    }

                    break;
                // These states show no status text.
                case ClientFormState.Unknown:
                case ClientFormState.Created:
                case ClientFormState.Editing:
                case ClientFormState.Creating:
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
        /// Every status update writes the label, the timestamp and HasStatus together.
        /// ResetStatusText passes only nulls, so HasStatus becomes false.
        /// </summary>
        private void UpdateStatus(string label, DateTimeOffset? timestamp = null, string labelParams = null)
        {
            StatusLabel = GenerateStatusLabel(label, labelParams);;
            // The timestamp is shown in local time; null stays null.
            StatusTimestamp = timestamp?.ToLocalTime();
            // HasStatus is derived from the fields just set, and its change notification uses the
            // public property name.
            SetProperty(ref _hasStatus, _statusLabel != null || _statusTimestamp != null, nameof(HasStatus));
        }

        /// <summary>
        /// Format placeholders are substituted only when parameters are given. A label like "Status
        /// {0}" with "Closed" becomes "Status Closed"; with null or empty parameters the label is
        /// returned unchanged.
        /// </summary>
        private static string GenerateStatusLabel(string label, string labelParams)
        {
            return string.IsNullOrEmpty(labelParams) ? label : string.Format(label, labelParams);
        }

        private void UpdateStatusIndicator()
        {
            // Maps the detailed state to three buckets: Draft and Issued become Incomplete; Shared,
            // and Completed while still Unknown or Queued, become Pending. Everything else, including a
            // missing state, becomes Other.
            if (_form.Workflow.WorkflowState?.State is { } state)
            {
                switch (state)
                {
                    case ClientFormState.Draft:
                    case ClientFormState.Issued:
                        WorkflowState = SimplifiedWorkflowState.Incomplete;
                        break;
                    case ClientFormState.Completed 
                        when _form.Workflow.SentStatus is CurrentStateV3SentStatus.Unknown or CurrentStateV3SentStatus.Queued:
                    case ClientFormState.Shared:
                        WorkflowState = SimplifiedWorkflowState.Pending;
                        break;
                    default:
                        WorkflowState = SimplifiedWorkflowState.Other;
                        break;
                }
            }
            else
            {
                WorkflowState = SimplifiedWorkflowState.Other;
            }
        }

        private void MetaDataOnPermissionChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdatePermissions);
        }

        private void UpdatePermissions()
        {
            // A null form or a missing permission value gives false, because of the comparison
            // with true.
            HasReadPermissions = _form?.MetaData.HasReadPermissions == true;
        }
        
        public bool ContainsTextFilter(string textFilter, bool forTodo)
        {
            return _form.ContainsText(textFilter);
        }

        private void FormOnIsToDoChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                OnItemChanged();
                RaisePropertyChanged(nameof(IsToDo));
            });
        }

        private void FormOnReceiveStatusChanged(object sender, EventArgs e)
        {
            // Only a receive status of Received notifies listeners; other receive states are ignored.
            if (_form.SyncManager.ReceiveStatus == ReceiveStatus.Received)
            {
                _uiContext.DispatchService.InvokeAsync(OnItemChanged);
            }
        }
        
        private void FormOnEditingComplete(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(OnItemChanged);
        }
        
        private void FormOnLastModifiedChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(() =>
            {
                RaisePropertyChanged(nameof(LastModifiedDateTime));
                OnItemChanged();
            });
        }

        private void FormOnServerWorkflowStateChanged(object sender, EventArgs e)
        {
            _uiContext.DispatchService.InvokeAsync(UpdateStatusAndMenuItems);
        }

        private void OnItemChanged()
        {
            ItemChanged?.Invoke(this); 
        }

        public void ActivateIfNotActive(ActivationReason reason)
        {
            // Activates only a form with no activation reason, so a form already active for
            // another reason is left alone and never deactivated here.
            if (Form is { ActivationReason: null })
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

        /// <inheritdoc />
        public virtual void Destroy()
        {
            // Set first so that the menu enumerations below reuse the cached action items instead
            // of building new ones.
            _isDestroying = true;
            _form.SyncStatusSummary.UnRegisterForStateChange(this);
            _form.TimelineValueChanged -= OnTimelineValueChanged;
            _form.Workflow.WorkflowStateChanged -= FormOnWorkflowStateChanged;
            _form.IsToDoChanged -= FormOnIsToDoChanged;
            _form.MetaData.PermissionsChanged -= MetaDataOnPermissionChanged;
            _form.EditingComplete -= FormOnEditingComplete;
            _form.SyncManager.ReceiveStatusChanged -= FormOnReceiveStatusChanged;
            _form.SyncManager.SaveStatusChanged -= FormOnLastModifiedChanged;
            _form.MetaData.LastModifiedTimestampChanged -= FormOnLastModifiedChanged;
            _form.ServerWorkflowStateChanged -= FormOnServerWorkflowStateChanged;


            _overrideToDoMenuItem?.Destroy();
            WorkflowUserActionsMenuItems?.ForEach(x => x.Destroy());
            DeActivateIfActivated();
        }
    }
}
