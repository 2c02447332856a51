/*
 * Drives the status bar item that shows the signed-in unit's call sign, status abbreviation and
 * suggested next status. It offers commands to start a session, change status, apply the suggested
 * status or end the session. Activate registers three shortcuts and subscribes to session state,
 * current unit, current incident and pending-transaction events, and Deactivate reverses each of
 * these, so the two calls must be paired. The event handlers move their work onto the UI
 * dispatcher, where UpdateUnitStatus recomputes the displayed fields from the current unit and
 * from any status transaction still in progress.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Cad.Services.Services;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Core.Configuration.Models.Shared.CodeTable;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Services.Notification;
using Pelravel.Responder.Cad.ViewModels.Cad;
using Pelravel.Responder.Cad.ViewModels.Codes;
using Pelravel.Responder.Cad.ViewModels.Dialogs;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using static Pelravel.Responder.Cad.ViewModels.Properties.Resources;
using static Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;
using Pelravel.Responder.Cad.ViewModels.SignOut;
using Pelravel.Responder.Cad.ViewModels.Units;
using Pelravel.Responder.Core.DataModel.ViewModels.Service.RespondingInfo;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Cad.Services.Cad;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Statuses;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;

namespace Pelravel.Responder.Cad.ViewModels.StatusBarItems
{
    /// <summary>
    /// Cad session status bar item
    /// </summary>
    public class CadSessionStatusBarViewModel : StatusBarItemViewModel, IUnitBadgeInfo
    {
        private readonly ICadService _cadService;
        private readonly ICurrentUnitUpdateService _currentUnitUpdateService;
        private readonly IUiContext _uiContext;
        private readonly IFeatureService _featureService;
        private readonly IFeatureShortcutService _featureShortcutService;
        /// <summary>
        /// Provides the end-session command used by the EndSession shortcut, and Destroy also
        /// destroys it here.
        /// </summary>
        private readonly ICadBookOffAction _cadBookOffAction;

        // Properties

        // Read-Only Public Properties
        public CadCategorizedUnitStatusCollection CadCategorizedUnitStatus { get; }
        
        private string _statusAbbreviation;
        private CadState _cadState;
        private ICadUnit _currentUnit;
        private string _callSign;
        /// <summary>
        /// True while a unit status transaction is pending, which makes IsUpdating true.
        /// </summary>
        private bool _isUpdatingStatus;
        private bool _isPrimary;
        /// <summary>
        /// The three command fields are created lazily on first access and then reused.
        /// </summary>
        private ActionCommand _navigateCadCommand = null;
        private ActionCommand _setNextLogicalStatusCommand = null;
        private ActionCommand _openChangeStatusDialogCommand = null;
        private string _nextStatusText;
        /// <summary>
        /// Holds 0 when no category code can be resolved.
        /// </summary>
        private StatusCategoryCode _nextLogicalStatusCategoryCode;

        public CadSessionStatusBarViewModel(ICadService cadService, ICurrentUnitUpdateService currentUnitUpdateService,
            IUiContext uiContext, IFeatureService featureService, IFeatureShortcutService featureShortcutService,
            ICadBookOffAction cadBookOffAction, CadCategorizedUnitStatusCollection categorizedUnitStatusCollectionView, 
            ILogger<CadSessionStatusBarViewModel> logger) : 
            base(0, StatusBarPosition.Left, logger, true)
        {
            _cadService = cadService;
            _currentUnitUpdateService = currentUnitUpdateService;
            _uiContext = uiContext;
            _featureService = featureService;
            _featureShortcutService = featureShortcutService;
            _cadBookOffAction = cadBookOffAction;
            // Starts empty rather than null, though UpdateUnitStatus may later set it to null when
            // the unit or its status is missing.
            _statusAbbreviation = string.Empty;

            CadCategorizedUnitStatus = categorizedUnitStatusCollectionView;
        }

        /// <summary>
        /// Cad session state
        /// </summary>
        public CadState CadState
        {
            get => _cadState;
            private set
            {
                if (SetProperty(ref _cadState, value))
                {
                    // IsUpdating depends on CadState, so bindings to it are notified as well.
                    RaisePropertyChanged(nameof(IsUpdating));
                }
            }
        }

        /// <summary>
        /// Current Unit
        /// </summary>
        public ICadUnit CurrentUnit
        {
            get => _currentUnit;
            private set
            {
                if (SetProperty(ref _currentUnit, value))
                {
                    // A different unit instance recomputes every derived field. Assigning the same
                    // instance returns false from SetProperty and skips this refresh.
                    UpdateUnitStatus();
                    RaisePropertyChanged(nameof(HasCurrentUnit));
                }
            }
        }

        /// <summary>
        /// Unit call sign
        /// </summary>
        public string CallSign
        {
            get => _callSign;
            private set => SetProperty(ref _callSign, value);
        }

        /// <summary>
        /// Converts the unit's status category Code1 with GetEnumMemberFromValue, and a null
        /// anywhere in the chain yields 0.
        /// </summary>
        public StatusCategoryCode StatusCategoryCode => CurrentUnit?.StatusCategory?.Code1?.GetEnumMemberFromValue<StatusCategoryCode>() ?? 0;

        public bool HasCurrentUnit => CurrentUnit is not null;

        /// <summary>
        /// Status abbreviation
        /// </summary>
        public string StatusAbbreviation
        {
            get => _statusAbbreviation;
            private set => SetProperty(ref _statusAbbreviation, value);
        }
        
        /// <summary>
        /// name of current unit's agency
        /// </summary>
        public string AgencyCode => CurrentUnit?.Agency?.Code1 ?? CurrentUnit?.AgencyKey;

        /// <summary>
        /// Constant true for the IUnitBadgeInfo contract; no agency check is made here.
        /// </summary>
        public bool IsInUserAgencyOrUnknown => true;

        public string NextStatusText
        { 
            get => _nextStatusText;
            private set
            {
                if (SetProperty(ref _nextStatusText, value))
                {
                    // IsSelfAssigning is computed from this text, so it is re-notified whenever
                    // the text changes.
                    RaisePropertyChanged(nameof(IsSelfAssigning));
                }
            }
        }

        /// <summary>
        /// True only when UpdateUnitStatus has put in one of the two in-progress texts used for
        /// SelfAssign and SelfInitiate transactions; both comparisons are exact under invariant
        /// culture.
        /// </summary>
        public bool IsSelfAssigning => string.Compare(Cad_SelfAssignInProgress, NextStatusText, StringComparison.InvariantCulture) == 0 ||
                                              string.Compare(Cad_SelfInitiateInProgress, NextStatusText, StringComparison.InvariantCulture) == 0;

        /// <summary>
        /// next logical status is currently updating
        /// </summary>
        public bool IsUpdatingStatus
        {
            get => _isUpdatingStatus;
            private set
            {
                if (SetProperty(ref _isUpdatingStatus, value))
                {
                    // IsUpdating also depends on this flag, so its bindings are notified together
                    // with it.
                    RaisePropertyChanged(nameof(IsUpdating));
                }
            }
        }

        /// <summary>
        /// cad session or unit status is updating
        /// </summary>
        public bool IsUpdating => IsUpdatingStatus || CadState == CadState.StartingSession || CadState == CadState.Updating;

        /// <summary>
        /// Is Unit a primary unit
        /// </summary>
        public bool IsPrimary
        {
            get => _isPrimary;
            private set => SetProperty(ref _isPrimary, value);
        }

        /// <summary>
        /// Read straight from the current unit with no backing field, so UpdateUnitStatus raises
        /// its change notification explicitly.
        /// </summary>
        public ICategorizedUnitStatus NextLogicalStatus => CurrentUnit?.NextStatus;

        public StatusCategoryCode NextLogicalStatusCategoryCode
        {
            get => _nextLogicalStatusCategoryCode;
            private set => SetProperty(ref _nextLogicalStatusCategoryCode, value);
        }

        /// <summary>
        /// Is there a next logical status
        /// </summary>
        public bool HasNextLogicalStatus => NextLogicalStatus is not null;

        /// <summary>
        /// Navigate cad command
        /// </summary>
        public ActionCommand NavigateCadCommand => _navigateCadCommand ?? (_navigateCadCommand = new ActionCommand(NavigateCad));

        /// <summary>
        /// Navigate command tooltip
        /// </summary>
        public string? NavigateCadTooltip =>
            string.Format(Infrastructure_BracketSubText, Cad_StartSession, _featureShortcutService.GetShortcut(Shortcut.SignInOrManageSession));
        
        /// <summary>
        /// Lazily created like the other commands; it opens the change-status dialog with no preset
        /// status.
        /// </summary>
        public ActionCommand OpenChangeStatusDialogCommand => _openChangeStatusDialogCommand ?? (_openChangeStatusDialogCommand = new ActionCommand(OpenChangeStatusDialog));

        /// <summary>
        /// Shows the SignInOrManageSession shortcut because, while in session, that shortcut opens
        /// this same dialog through StartSessionOrChangeStatus.
        /// </summary>
        public string OpenChangeStatusDialogTooltip =>
            string.Format(Infrastructure_BracketSubText, Cad_ChangeUnitStatus, _featureShortcutService.GetShortcut(Shortcut.SignInOrManageSession));
        
        /// <summary>
        /// Set next logical status command
        /// </summary>
        public ActionCommand SetNextLogicalStatusCommand => _setNextLogicalStatusCommand ?? (_setNextLogicalStatusCommand = new ActionCommand(SetNextLogicalStatus));
        
        /// <summary>
        /// Uses the SuggestedStatusCommand shortcut, which Activate binds to SetNextLogicalStatus.
        /// </summary>
        public string? SetNextLogicalStatusTooltip =>
            string.Format(Infrastructure_BracketSubText, Cad_SuggestedStatus, _featureShortcutService.GetShortcut(Shortcut.SuggestedStatusCommand));

        public override void Activate()
        {
            base.Activate();
            
            // One shortcut serves two purposes, and StartSessionOrChangeStatus chooses between
            // them from the current session state.
            _featureShortcutService.RegisterShortcutAction(Shortcut.SignInOrManageSession, _ =>
            {
                StartSessionOrChangeStatus();
            });
            _featureShortcutService.RegisterShortcutAction(Shortcut.SuggestedStatusCommand, _ =>
            {
                SetNextLogicalStatus();
            });
            _featureShortcutService.RegisterShortcutAction(Shortcut.EndSession, _ =>
            {
                EndCadSession();
            });
            
            // Each subscription here is removed in Deactivate; subscribing twice without a
            // Deactivate in between would run each handler twice.
            _cadService.CurrentSession.CadStateChanged += CurrentSessionOnCadStateChanged;
            _cadService.CurrentUnitChanged += CadServiceOnCurrentUnitChanged;
            _cadService.CurrentIncidentChanged += CadServiceOnCurrentIncidentChanged;
            _currentUnitUpdateService.CurrentUnitPendingTransactionChanged += OnPendingTransactionChanged;

            // UpdateCadState refreshes state and status first. The CurrentUnit assignment then
            // refreshes again only if the unit instance differs from the one already held.
            UpdateCadState();
            CurrentUnit = _cadService.CurrentUnit;
        }

        public override void Deactivate()
        {
            base.Deactivate();
            
            // Unregisters the same three shortcuts that Activate registered.
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.SignInOrManageSession);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.SuggestedStatusCommand);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.EndSession);
            
            _cadService.CurrentSession.CadStateChanged -= CurrentSessionOnCadStateChanged;
            _cadService.CurrentUnitChanged -= CadServiceOnCurrentUnitChanged;
            _cadService.CurrentIncidentChanged -= CadServiceOnCurrentIncidentChanged;
            _currentUnitUpdateService.CurrentUnitPendingTransactionChanged -= OnPendingTransactionChanged;
        }

        /// <summary>
        /// The item is offered only when the CAD feature is enabled.
        /// </summary>
        public override bool IsAvailable() => _featureService.IsCadEnabled();

        private void StartSessionOrChangeStatus()
        {
            if (IsEnabled)
            {
                // In session the shortcut opens the change-status dialog, and when signed out it
                // starts a session. In any other state it does nothing.
                if (CadState == CadState.InSession)
                {
                    OpenChangeStatusDialogCommand.TryExecute();
                }
                else if (CadState == CadState.SignedOut)
                {
                    NavigateCadCommand.TryExecute();
                }
            }
        }
        
        private void EndCadSession()
        {
            if (IsEnabled)
            {
                // Runs through TryExecute, so the book-off command's own can-execute rule still
                // applies.
                _cadBookOffAction.Command.TryExecute();
            }
        }

        private void OpenChangeStatusDialog()
        {
            // Passes null so the dialog opens without a requested status, unlike
            // SetUnitStatusAsync, which passes a prepared update.
            _uiContext.ShowChangeStatusDialogAsync(null);
        }

        private void NavigateCad()
        {
            // The user-action scope wraps the branch below and is disposed when it finishes.
            using (BeginUserActionScope(UserAction.NavigateCad))
            {
                // Checks the live session state rather than the cached CadState property: signed
                // out opens the book-on dialog, and otherwise the CAD view is loaded into
                // MainRegion.
                if (_cadService.CurrentSession.CadState == CadState.SignedOut)
                {
                    _uiContext.ShowBookOnDialog();
                }
                else
                {
                    _uiContext.NavigationService.NavigateAsync<CadViewModel>("MainRegion");
                }
            }
        }
        
        /// <summary>
        /// Unit and incident changes share UpdateUnitFromChangeType, so an incident change can also
        /// update the unit display.
        /// </summary>
        private async void CadServiceOnCurrentUnitChanged(object sender, EntityChangeArgs<ICadUnit> e)
        {
            await UpdateUnitFromChangeType(e.Type);
        }

        private async void CurrentSessionOnCadStateChanged(object sender, CadState e)
        {
            // Session-state changes are marshalled to the UI thread before CadState and the other
            // bound properties are updated.
            await _uiContext.DispatchService.InvokeAsync(UpdateCadState);
        }

        private async void CadServiceOnCurrentIncidentChanged(object sender, EntityChangeArgs<ICadIncident> e)
        {
            await UpdateUnitFromChangeType(e.Type);
        }

        private async Task UpdateUnitFromChangeType(EntityChangeType changeType)
        {
            await _uiContext.DispatchService.InvokeAsync(() =>
            {
                // An Update change means the same entity's data changed, so only the displayed
                // fields are recomputed.
                if (changeType == EntityChangeType.Update)
                {
                    UpdateUnitStatus();
                }
                else
                {
                    // Other change types re-read the unit reference. If it is the same instance,
                    // the setter skips the refresh.
                    CurrentUnit = _cadService.CurrentUnit;
                }
            });
        }

        private void UpdateCadState()
        {
            // CadState is set before the status fields are recomputed, so IsUpdating reflects the
            // new state.
            CadState = _cadService.CurrentSession.CadState;
            UpdateUnitStatus();
        }

        private async void OnPendingTransactionChanged(object? sender, EventArgs e)
        {
            // A transaction starting or finishing changes what UpdateUnitStatus shows, so it is
            // recomputed on the UI thread.
            await _uiContext.DispatchService.InvokeAsync(UpdateUnitStatus);
        }

        private void UpdateUnitStatus()
        {
            // While a transaction is pending, the display previews its target rather than the
            // suggested next status.
            if (_currentUnitUpdateService.IsUpdateInProgress)
            {
                IsUpdatingStatus = true;

                var transaction = _currentUnitUpdateService.CadUnitStatusTransactionValue;
                // Both transaction and status may be null, and every use below guards with
                // null-conditional access.
                var status = transaction?.ToStatus;
                switch (_currentUnitUpdateService.CurrentTransactionType)
                {
                    case CadUnitPendingTransactionType.StatusUpdate:
                        // Shows the target status's raw Code1 and its category, falling back to 0
                        // when the category code is missing.
                        NextStatusText = status?.UnitStatus?.Code1;
                        NextLogicalStatusCategoryCode = status?.UnitStatusCategory?.Code1?.GetEnumMemberFromValue<StatusCategoryCode>() ?? 0;
                        break;
                    case CadUnitPendingTransactionType.SelfAssign:
                        // Self-assign and self-initiate show fixed in-progress text with the
                        // Arrived category, which also makes IsSelfAssigning true.
                        NextStatusText = Cad_SelfAssignInProgress;
                        NextLogicalStatusCategoryCode = StatusCategoryCode.Arrived;
                        break;
                    case CadUnitPendingTransactionType.SelfInitiate:
                        NextStatusText = Cad_SelfInitiateInProgress;
                        NextLogicalStatusCategoryCode = StatusCategoryCode.Arrived;
                        break;
                    default:
                        // Any other transaction type falls back to showing the unit's suggested
                        // next status.
                        NextStatusText = NextLogicalStatus?.UnitStatus?.DisplayValue;
                        NextLogicalStatusCategoryCode = NextLogicalStatus?.UnitStatusCategory.Code1.GetEnumMemberFromValue<StatusCategoryCode>() ?? 0;
                        break;
                }
            }
            else
            {
                IsUpdatingStatus = false;
                // With no transaction pending, the suggested next status is shown. Without one,
                // the text is null and the category is 0.
                NextStatusText = NextLogicalStatus?.UnitStatus?.DisplayValue;
                NextLogicalStatusCategoryCode = NextLogicalStatus?.UnitStatusCategory.Code1.GetEnumMemberFromValue<StatusCategoryCode>() ?? 0;
            }

            // Both become null when there is no current unit.
            StatusAbbreviation = CurrentUnit?.Status?.Code1;
            CallSign = CurrentUnit?.CallSign;

            // Compares the primary unit's call sign on the unit's assigned incident with this
            // unit's call sign; if the left side resolves to null, IsPrimary is true only when
            // this unit's call sign is also null.
            IsPrimary = CurrentUnit?.AssignedIncidents?.AssignedIncident?.Incident?.AssignedUnits?.PrimaryUnit?.Unit?.CallSign == CurrentUnit?.CallSign;

            // These computed properties have no setters, so they are notified explicitly after
            // each recompute.
            RaisePropertyChanged(nameof(NextLogicalStatus));
            RaisePropertyChanged(nameof(HasNextLogicalStatus));
            RaisePropertyChanged(nameof(CurrentUnit));
            RaisePropertyChanged(nameof(StatusCategoryCode));
        }

        private async void SetNextLogicalStatus()
        {
            // Does nothing when the item is disabled or there is no suggested status.
            if (IsEnabled && NextLogicalStatus is not null)
            {
                // The using declaration keeps the scope open until the awaited status update below
                // completes.
                using var _ = BeginUserActionScope(UserAction.SuggestedStatus);
                await SetUnitStatusAsync(NextLogicalStatus);
            }
        }

        private async Task SetUnitStatusAsync(ICategorizedUnitStatus requestedStatus)
        {

            // Without a current unit, no update is attempted.
            if (_currentUnit is not null)
            {
                var incident = _cadService.CurrentIncident;

                {
                    // Only the requested status's key is filled in; the dialog or the update
                    // service takes it from here.
                    var statusUpdate = new UnitStatusUpdate
                    {
                        StatusKey = requestedStatus.UnitStatus.Id
                    };
                    // If there is an current incident, and the user is moving to a clear status and the system configuration
                    // don't prompt user or doesn't have required fields, then prompt the user anyway, as this is a
                    // potential update to the incident and we always check with the user on updates to an incident.
                    if (incident is not null && requestedStatus.IsClearCode)
                    {
                        // This check runs before the required-fields check, so a clear status with
                        // an incident always opens the dialog.
                        await _uiContext.ShowChangeStatusDialogAsync(statusUpdate);
                    }
                    else if (requestedStatus.HasRequiredFields)
                    {
                        // Statuses with required fields open the dialog so the user can supply
                        // them.
                        await _uiContext.ShowChangeStatusDialogAsync(statusUpdate);
                    }
                    else
                    {
                        // Otherwise the update is sent directly with no dialog.
                        await _currentUnitUpdateService.UpdateUnitStatusAsync(statusUpdate);
                    }
                }
            }
        }

        public override void Destroy()
        {
            base.Destroy();
            
            // Also tears down the owned book-off action and the status collection, and clearing
            // CurrentUnit runs one last UpdateUnitStatus with no unit.
            _cadBookOffAction.Destroy();

            CurrentUnit = null;

            CadCategorizedUnitStatus?.Destroy();
        }
    }
}
