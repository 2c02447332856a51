/*
 * Shows the current dispatch unit's call sign, status abbreviation and next status in the status
 * bar, and offers commands to start a session, open the change-status dialog, apply the suggested
 * next status or end the session. Activate registers three keyboard shortcuts and subscribes to
 * session-state, current-unit, current-incident and pending-transaction events, and Deactivate
 * removes each one, so the two calls must stay paired. Every event handler runs on the UI
 * dispatcher and ends in UpdateUnitStatus, which rebuilds all displayed fields from the current
 * unit and any pending transaction. Applying the next status either sends the update at once or
 * opens a dialog when the user has to add input.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Cad;
using Pelravel.Responder.App.Services.Cad.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Statuses;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.App.ViewModels.Cad.Session;
using Pelravel.Responder.App.ViewModels.Cad.Units;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.Mapping.ViewModels.Icons;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace Pelravel.Responder.App.ViewModels.Cad.StatusBarItems
{
    public class CadSessionStatusBarViewModel :
        StatusBarItemViewModel,
        IUnitBadgeInfo
    {
        /// <summary>
        /// The three commands are built on first access of their properties and cached in these
        /// fields, so each property always returns the same instance.
        /// </summary>
        private ActionCommandBase _navigateCadCommand;
        private ActionCommandBase _setNextLogicalStatusCommand;
        private ActionCommandBase _openChangeStatusDialogCommand;
        private readonly ICadService _cadService;
        private string _statusAbbreviation;
        private string _callSign;
        private CadState _cadState;
        private readonly ICurrentUnitUpdateService _currentUnitUpdateService;
        private string _nextStatusText;
        private ICadUnit _currentUnit;
        private readonly IFeatureService _featureService;
        private readonly IFeatureShortcutService _featureShortcutService;
        private bool _isUpdatingStatus;
        private readonly ICadBookOffAction _cadBookOffAction;
        private bool _isPrimary;
        private StatusCategoryCode _nextLogicalStatusCategoryCode;

        /// <summary>
        /// Only stores dependencies, so every displayed field keeps its default until Activate
        /// reads the service state and subscribes to changes.
        /// </summary>
        public CadSessionStatusBarViewModel(ICadService cadService,
            ICurrentUnitUpdateService currentUnitUpdateService,
            IUiContext uiContext,
            IFeatureService featureService,
            IFeatureShortcutService featureShortcutService,
            ICadBookOffAction cadBookOffAction,
            CadCategorizedUnitStatusCollection categorizedUnitStatusCollectionView,
            ILogger<CadSessionStatusBarViewModel> logger) : base(0,
            StatusBarPosition.Left,
            logger,
            uiContext,
            true)
        {
            _cadService = cadService;
            _currentUnitUpdateService = currentUnitUpdateService;
            _featureService = featureService;
            _featureShortcutService = featureShortcutService;
            _cadBookOffAction = cadBookOffAction;
            // StatusAbbreviation starts empty rather than null and stays that way until
            // UpdateUnitStatus first reads a unit.
            _statusAbbreviation = string.Empty;
            CadCategorizedUnitStatus = categorizedUnitStatusCollectionView;
        }

        public CadCategorizedUnitStatusCollection CadCategorizedUnitStatus { get; }

        public CadState CadState
        {
            get => _cadState;
            private set
            {
                // IsUpdating depends on CadState, so its change is raised here too, or bindings
                // would miss a session moving to Starting or Started.
                if (SetProperty(ref _cadState, value))
                {
                    RaisePropertyChanged(nameof(IsUpdating));
                }
            }
        }

        public ICadUnit? CurrentUnit
        {
            get => _currentUnit;
            private set
            {
                // Only a different unit reference recomputes the derived fields here; data changes
                // on the same unit go through UpdateUnitStatus directly.
                if (SetProperty(ref _currentUnit, value))
                {
                    UpdateUnitStatus();
                    RaisePropertyChanged(nameof(HasCurrentUnit));
                }
            }
        }

        public string? CallSign
        {
            get => _callSign;
            private set => SetProperty(ref _callSign, value);
        }

        /// <summary>
        /// Maps the status category's Code1 to the enum, and falls back to None when there is no
        /// unit or no category.
        /// </summary>
        public StatusCategoryCode StatusCategoryCode => CurrentUnit?.StatusCategory?.Code1.GetEnumMemberFromValue<StatusCategoryCode>() ??
        StatusCategoryCode.None;

        public bool HasCurrentUnit => CurrentUnit is not null;

        public string? StatusAbbreviation
        {
            get => _statusAbbreviation;
            private set => SetProperty(ref _statusAbbreviation, value);
        }

        /// <summary>
        /// Prefers the agency object's Code1 and falls back to the unit's AgencyKey. The badge
        /// members below that have no data here return constants.
        /// </summary>
        public string? AgencyCode => CurrentUnit?.Agency?.Code1 ?? CurrentUnit?.AgencyKey;
        public bool IsInUserAgencyOrUnknown => true;
        public string? StatusComment => string.Empty;
        public DateTimeOffset? LastUpdatedTime => null;

        public string? NextStatusText
        {
            get => _nextStatusText;
            private set
            {
                // IsSelfAssigning is computed from NextStatusText, so it has to be notified
                // whenever the text changes.
                if (SetProperty(ref _nextStatusText, value))
                {
                    RaisePropertyChanged(nameof(IsSelfAssigning));
                }
            }
        }

        /// <summary>
        /// True only while NextStatusText holds one of the two in-progress strings that
        /// UpdateUnitStatus sets for SelfAssign and SelfInitiate transactions.
        /// </summary>
        public bool IsSelfAssigning =>
           string.Compare(Resources.Cad_SelfAssignInProgress, NextStatusText, StringComparison.InvariantCulture) == 0 ||
           string.Compare(Resources.Cad_SelfInitiateInProgress, NextStatusText, StringComparison.InvariantCulture) == 0;

        public bool IsUpdatingStatus
        {
            get => _isUpdatingStatus;
            private set
            {
                if (SetProperty(ref _isUpdatingStatus, value))
                {
                    RaisePropertyChanged(nameof(IsUpdating));
                }
            }
        }
        /// <summary>
        /// For example, a BookedOn session with nothing pending gives false, and only BookingOn,
        /// BookingOff or a pending status update gives true.
        /// </summary>
        public bool IsUpdating => IsUpdatingStatus || CadState is CadState.BookingOn or CadState.BookingOff;

        public bool IsPrimary
        {
            get => _isPrimary;
            private set => SetProperty(ref _isPrimary, value);
        }
        public IMapIconDefinition? IconDefinition => null;

        /// <summary>
        /// Read straight from the current unit with no backing field, so UpdateUnitStatus raises
        /// its change notification by hand.
        /// </summary>
        public ICategorizedUnitStatus? NextLogicalStatus => CurrentUnit?.NextStatus;

        public StatusCategoryCode NextLogicalStatusCategoryCode
        {
            get => _nextLogicalStatusCategoryCode;
            private set => SetProperty(ref _nextLogicalStatusCategoryCode, value);
        }

        public bool HasNextLogicalStatus => NextLogicalStatus is not null;

        public ICommand NavigateCadCommand => _navigateCadCommand ??=
            CreateCommand(UserAction.ShowCadOrChangeStatus, NavigateCad);

        /// <summary>
        /// OpenChangeStatusDialogTooltip below also shows the CadStartSessionOrChangeStatus shortcut, because that same
        /// shortcut opens the change-status dialog when the session is BookedOn.
        /// </summary>
        public string NavigateCadTooltip =>
            string.Format(InfrastructureResources.Infrastructure_BracketSubText,
                Resources.Cad_StartSession,
                _featureShortcutService.GetShortcut(Shortcut.CadStartSessionOrChangeStatus));

        /// <summary>
        /// The scope is built by a lambda over the _currentUnit field, not over a value captured
        /// when the command is built.
        /// </summary>
        public ICommand OpenChangeStatusDialogCommand => _openChangeStatusDialogCommand ??=
            CreateCommand(UserAction.ChangeUnitStatus, OpenChangeStatusDialog)
                .WithAdditionalScopes(s => s.Unit(_currentUnit));

        public string OpenChangeStatusDialogTooltip =>
           string.Format(InfrastructureResources.Infrastructure_BracketSubText,
               Resources.Cad_ChangeUnitStatus,
               _featureShortcutService.GetShortcut(Shortcut.CadStartSessionOrChangeStatus));

        public ICommand SetNextLogicalStatusCommand => _setNextLogicalStatusCommand ??=
            CreateCommand(UserAction.SetNextLogicalStatus, SetNextLogicalStatus)
                .WithAdditionalScopes(s => s.Unit(_currentUnit));

        public string SetNextLogicalStatusTooltip =>
          string.Format(InfrastructureResources.Infrastructure_BracketSubText,
              Resources.Cad_SuggestedStatus,
              _featureShortcutService.GetShortcut(Shortcut.CadSuggestedStatus));

        public override void Activate()
        {
            base.Activate();
            // The ShowCad shortcut runs StartSessionOrChangeStatus, which chooses between the
            // dialog and the session start by CadState.
            _featureShortcutService.RegisterShortcutAction(Shortcut.CadStartSessionOrChangeStatus, _ => StartSessionOrChangeStatus());
            _featureShortcutService.RegisterShortcutAction(Shortcut.CadSuggestedStatus, _ => SetNextLogicalStatus());
            _featureShortcutService.RegisterShortcutAction(Shortcut.CadEndSession, _ => EndCadSession());

            // Handlers are attached before the initial state is read, so a change that happens
            // after this point is not lost.
            _cadService.CurrentSession.CadStateChanged += CurrentSessionOnCadStateChanged;
            _cadService.CurrentUnitChanged += CadServiceOnCurrentUnitChanged;
            _cadService.CurrentIncidentChanged += CadServiceOnCurrentIncidentChanged;
            _currentUnitUpdateService.CurrentUnitPendingTransactionChanged += OnPendingTransactionChanged;

            UpdateCadState();
            // The setter recomputes only when the unit differs from the one already held, and
            // UpdateCadState has already refreshed the fields just before.
            CurrentUnit = _cadService.CurrentUnit;
        }

        public override void Deactivate()
        {
            base.Deactivate();
            // Removes exactly what Activate added. Attached handlers would otherwise keep this
            // instance referenced and keep updating it after it leaves the status bar.
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.CadStartSessionOrChangeStatus);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.CadSuggestedStatus);
            _featureShortcutService.UnRegisterShortcutAction(Shortcut.CadEndSession);
            _cadService.CurrentSession.CadStateChanged -= CurrentSessionOnCadStateChanged;
            _cadService.CurrentUnitChanged -= CadServiceOnCurrentUnitChanged;
            _cadService.CurrentIncidentChanged -= CadServiceOnCurrentIncidentChanged;
            _currentUnitUpdateService.CurrentUnitPendingTransactionChanged -= OnPendingTransactionChanged;
        }

        public override bool IsAvailable()
        {
            return _featureService.IsCadEnabled();
        }

        private void StartSessionOrChangeStatus()
        {
            if (IsEnabled)
            {
                // BookedOn opens the change-status dialog, BookedOff goes through NavigateCad
                // to the book-on dialog, and any other state ignores the shortcut.
                if (CadState == CadState.BookedOn)
                {
                    OpenChangeStatusDialogCommand.TryExecute();
                }
                else if (CadState == CadState.BookedOff)
                {
                    NavigateCadCommand.TryExecute();
                }
            }
        }

        private void EndCadSession()
        {
            if (IsEnabled)
            {
                // Ending the session is handed entirely to the book-off action's command.
                _cadBookOffAction.Command.TryExecute();
            }
        }

        private void OpenChangeStatusDialog()
        {
            _uiContext.ShowChangeStatusDialog();
        }

        private void NavigateCad()
        {
            // A booked-off session opens the book-on dialog. Any other state navigates
            // the main region to the CAD view.
            if (_cadService.CurrentSession.CadState == CadState.BookedOff)
            {
                _uiContext.ShowBookOnDialog();
            }
            else
            {
                _uiContext.NavigationService.NavigateAsync<CadViewModel>("MainRegion");
            }
        }

        /// <summary>
        /// Unit and incident changes share UpdateUnitFromChangeType, since both can change what the
        /// displayed unit shows.
        /// </summary>
        private async void CadServiceOnCurrentUnitChanged(object? sender, EntityChangeArgs<ICadUnit> e)
        {
            await UpdateUnitFromChangeType(e.Type);
        }

        private async void CurrentSessionOnCadStateChanged(object? sender, CadState e)
        {
            // Setters raise change notifications, so the state update is routed through the UI
            // dispatcher.
            await _uiContext.DispatchService.InvokeAsync(UpdateCadState);
        }

        private async void CadServiceOnCurrentIncidentChanged(object? sender, EntityChangeArgs<ICadIncident> e)
        {
            await UpdateUnitFromChangeType(e.Type);
        }

        private async Task UpdateUnitFromChangeType(EntityChangeType changeType)
        {
            await _uiContext.DispatchService.InvokeAsync(() =>
            {
                // A Changed keeps the same unit and only recomputes its fields. Every other change
                // type reloads CurrentUnit from the service, and its setter recomputes if the
                // reference differs.
                if (changeType == EntityChangeType.Changed)
                {
                    UpdateUnitStatus();
                }
                else
                {
                    CurrentUnit = _cadService.CurrentUnit;
                }
            });
        }

        private void UpdateCadState()
        {
            // The state is read first so that the unit fields recomputed next match it.
            CadState = _cadService.CurrentSession.CadState;
            UpdateUnitStatus();
        }

        private async void OnPendingTransactionChanged(object? sender, EventArgs e)
        {
            await _uiContext.DispatchService.InvokeAsync(UpdateUnitStatus);
        }

        private void UpdateUnitStatus()
        {
            // While a transaction is pending, the next status text shows the pending target
            // instead of the unit's logical next status, and IsUpdatingStatus stays true until the
            // service reports no update in progress.
            if (_currentUnitUpdateService.IsUpdateInProgress)
            {
                IsUpdatingStatus = true;
                // Null when there is no status transaction value, which leaves the StatusChange
                // text null and its category None.
                var nextStatus = _currentUnitUpdateService.CadUnitStatusTransactionValue?.ToStatus;
                switch (_currentUnitUpdateService.CurrentTransactionType)
                {
                    case CadUnitPendingTransactionType.ChangeStatus:
                        // Status changes are guaranteed to be accepted, add text directly from status
                        NextStatusText = nextStatus?.UnitStatus?.Code1;
                        NextLogicalStatusCategoryCode = nextStatus?.UnitStatusCategory?.Code1.GetEnumMemberFromValue<StatusCategoryCode>() ??
                                                        StatusCategoryCode.None;
                        break;

                    case CadUnitPendingTransactionType.AssignToIncident:
                        // SelfAssigns are not guaranteed to be accepted, so use the logical next status
                        NextStatusText = Resources.Cad_SelfAssignInProgress;
                        // Self-assign and self-initiate both show their in-progress text and
                        // predict Arrived as the next category.
                        NextLogicalStatusCategoryCode = StatusCategoryCode.Arrived;
                        break;

                    case CadUnitPendingTransactionType.SelfInitiateIncident:
                        // SelfInitiates are not guaranteed to be accepted, so use the logical next status
                        NextStatusText = Resources.Cad_SelfInitiateInProgress;
                        NextLogicalStatusCategoryCode = StatusCategoryCode.Arrived;
                        break;

                    // Any other pending transaction type shows the logical next status, but
                    // IsUpdatingStatus stays true.
                    default:
                        NextStatusText = NextLogicalStatus?.UnitStatus?.DisplayValue;
                        NextLogicalStatusCategoryCode = NextLogicalStatus?.UnitStatusCategory.Code1.GetEnumMemberFromValue<StatusCategoryCode>() ??
                                                        StatusCategoryCode.None;
                        break;
                }
            }
            else
            {
                // With nothing pending, the text and category come from the unit's NextStatus.
                // When there is none, the text is null and the category is None.
                IsUpdatingStatus = false;
                NextStatusText = NextLogicalStatus?.UnitStatus?.DisplayValue;
                NextLogicalStatusCategoryCode = NextLogicalStatus?.UnitStatusCategory.Code1.GetEnumMemberFromValue<StatusCategoryCode>() ??
                                                        StatusCategoryCode.None;
            }
            StatusAbbreviation = CurrentUnit?.Status?.Code1;
            CallSign = CurrentUnit?.CallSign;
            // Compares the call sign of the primary unit on the unit's assigned incident with the
            // unit's own. With no current unit both sides are null, so this gives true; a unit
            // with no assigned incident gives false.
            IsPrimary = CurrentUnit?.AssignedIncidents?.AssignedIncident?.Incident?.AssignedUnits?.PrimaryUnit?.Unit?.CallSign == CurrentUnit?.CallSign;
            // These properties are computed from CurrentUnit with no setter of their own, so they
            // are raised here. CurrentUnit is raised too, because its nested data may change while
            // the reference stays the same.
            RaisePropertyChanged(nameof(NextLogicalStatus));
            RaisePropertyChanged(nameof(HasNextLogicalStatus));
            RaisePropertyChanged(nameof(CurrentUnit));
            RaisePropertyChanged(nameof(StatusCategoryCode));
        }

        private async void SetNextLogicalStatus()
        {
            // The same guard applies whether the request comes from the command or the shortcut.
            if (IsEnabled &&
                NextLogicalStatus is not null)
            {
                await SetUnitStatusAsync(NextLogicalStatus);
            }
        }

        private async Task SetUnitStatusAsync(ICategorizedUnitStatus requestedStatus)
        {
            if (_currentUnit is not null)
            {
                var incident = _cadService.CurrentIncident;
                // Only the status key is set, and the dialog receives this object as its starting
                // values.
                var unitStatusUpdate = new UnitStatusUpdate { StatusKey = requestedStatus.UnitStatus.Id };
                // Order matters: a clear while an incident is current is checked first, then
                // required fields, and only when neither applies is the update sent directly. For
                // example, a clear code with no current incident and no required fields is sent at
                // once.
                if (incident is not null &&
                    requestedStatus.IsClearCode)
                {
                    // When a unit is put in a clear from an incident, we always want to show a dialog and allow the cad operator to add a clear comment
                    _uiContext.ShowChangeStatusDialog(unitStatusUpdate);
                }
                else if (requestedStatus.HasRequiredFields)
                {
                    _uiContext.ShowChangeStatusDialog(unitStatusUpdate);
                }
                else
                {
                    await _currentUnitUpdateService.UpdateUnitStatusAsync(unitStatusUpdate);
                }
            }
        }

        public override void Destroy()
        {
            // Also destroys the injected book-off action and status collection, and clears
            // CurrentUnit, which runs UpdateUnitStatus once more if a unit was set.
            base.Destroy();
            _cadBookOffAction.Destroy();
            CurrentUnit = null;
            CadCategorizedUnitStatus?.Destroy();
        }
    }
}
