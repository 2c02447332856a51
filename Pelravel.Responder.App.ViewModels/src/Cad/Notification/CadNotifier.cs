/*
 * Subscribes in its constructor to three service events, and
 * moves each event onto the UI dispatcher before it touches toasts or dialogs. Each unit-update
 * failure and each monitored-area failure uses one fixed toast key. A new attempt or a retry
 * closes the old toast by that key before any new one appears. Every toast also carries the "cad"
 * group key, so Dispose can close them all at once. Retry buttons replay the failed request
 * through the update service or the session, and Dispose detaches all handlers and clears the UI.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.MonitorAreas;
using Pelravel.Responder.App.Services.Cad.Models.Transaction;
using Pelravel.Responder.App.Services.Cad.Models.Unit;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.ViewModels.Cad.Extensions;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.App.ViewModels.Cad.Notification
{
    /// <summary>
    /// Handles notifications for important CAD events.
    /// This notifier will show an incident notification when the unit has been assigned to an incident that it did not self initiate.
    /// </summary>
    public class CadNotifier : ICadNotifier, IDisposable
    {
        /// <summary>
        /// Group key set on every toast shown here; Dispose closes the whole group by this value.
        /// </summary>
        public const string NotificationGroup = "cad";

        /// <summary>
        /// Toast keys that CloseAllWithKeyAsync uses to remove a stale failure toast when a new
        /// attempt starts or a retry runs.
        /// </summary>
        private const string MonitorAreasFailKey = "MonitorAreasFailKey";
        private const string UnitStatusFailKey = "UnitStatusFailKey";

        private readonly ILogger<ICadNotifier> _logger;
        private readonly ICadService _cadService;
        private readonly ICurrentUnitUpdateService _currentUnitUpdateService;
        private readonly IUiContext _uiContext;
        private readonly IIncidentTransactionNotifier _incidentTransactionNotifier;
        private readonly IPendingMonitorAreasTransaction _pendingMonitorAreasTransaction;
        /// <summary>
        /// Holds the last failed status transaction. The retry closure reads this field, not a
        /// local copy, so a click retries whatever value the field holds at that moment.
        /// </summary>
        private ICadUnitStatusTransactionValue? _failedUnitTransactionValue;

        public CadNotifier(ILogger<ICadNotifier> logger, ICadService cadService,
            ICurrentUnitUpdateService currentUnitUpdateService,
            IUiContext uiContext, IIncidentTransactionNotifier incidentTransactionNotifier)
        {
            _logger = logger;
            _cadService = cadService;
            _uiContext = uiContext;
            _currentUnitUpdateService = currentUnitUpdateService;
            // Captured once here so Dispose unsubscribes from the same instance that was
            // subscribed.
            _pendingMonitorAreasTransaction = _cadService.CurrentSession.PendingMonitorAreasTransaction;
            _incidentTransactionNotifier = incidentTransactionNotifier;

            _cadService.CurrentIncidentChanged += OnCurrentIncidentChanged;
            _pendingMonitorAreasTransaction.StatusChanged += PendingMonitorAreasTransactionOnStatusChanged;
            _currentUnitUpdateService.CurrentUnitPendingTransactionChanged += OnCurrentUnitPendingTransactionChanged;
        }

        /// <summary>
        /// Reads CurrentUnit inside the dispatched call, so the check uses the unit as it is when
        /// the UI thread runs it.
        /// </summary>
        private async void OnCurrentUnitPendingTransactionChanged(object? sender, EventArgs e)
        {
            await _uiContext.DispatchService.InvokeAsync(() => DisplayUnitUpdateErrorMessage(_cadService.CurrentUnit));
        }

        private void DisplayUnitUpdateErrorMessage(ICadUnit? cadUnit)
        {
            // A starting update removes the previous failure toast without awaiting it. The method
            // then continues only when a unit exists and the service reports an error.
            if (_currentUnitUpdateService.IsUpdateInProgress)
                _ = _uiContext.ToastNotificationService.CloseAllWithKeyAsync(UnitStatusFailKey);

            if (cadUnit == null || !_currentUnitUpdateService.HasError)
                return;

            string message = string.Empty;
            ToastNotificationButton? button = null;

            // For any other transaction type, message stays empty and button stays null. The toast
            // then shows only the detailed error, if there is one, and has no retry button.
            switch (_currentUnitUpdateService.CurrentTransactionType)
            {
                case CadUnitPendingTransactionType.ChangeStatus:
                    _failedUnitTransactionValue = _currentUnitUpdateService.CadUnitStatusTransactionValue;
                    // Null statuses become null format arguments, which string.Format renders as
                    // empty text.
                    message = string.Format(Resources.Cad_StatusUpdateError, _failedUnitTransactionValue!.FromStatus?.UnitStatus?.ToDisplayString(),
                        _failedUnitTransactionValue.ToStatus?.UnitStatus?.ToDisplayString());
                    button = new ToastNotificationButton(Resources.Cad_TryAgain,
                        notification => RetrySetUnitStatus(notification, _failedUnitTransactionValue));
                    break;
                case CadUnitPendingTransactionType.AssignToIncident:
                    message = Resources.Cad_SelfAssignFailed;
                    button = new ToastNotificationButton(Resources.Cad_TryAgain,
                        notification => RetryAssignToIncident(notification, _currentUnitUpdateService.CadUnitAssignToIncidentTransactionValue!));
                    break;
                case CadUnitPendingTransactionType.SelfInitiateIncident:
                    message = Resources.Cad_CreateIncidentError;
                    button = new ToastNotificationButton(Resources.Cad_TryAgain,
                        notification => RetrySelfInitiate(notification, _currentUnitUpdateService.CadUnitSelfInitiateTransactionValue!));
                    break;
            }

            // The detailed error goes on its own line under the summary message.
            if (!string.IsNullOrWhiteSpace(_currentUnitUpdateService.DetailedError))
                message += Environment.NewLine + _currentUnitUpdateService.DetailedError;
            _uiContext.ToastNotificationService.ShowError(message, new ToastConfig
            {
                Button = button,
                Key = UnitStatusFailKey,
                GroupKey = NotificationGroup
            });
        }

        private void RetrySelfInitiate(IToastNotification notification, ICadUnitSelfInitiateTransactionValue transactionValue)
        {
            // The toast closes first; the create request is then resent and its task is not
            // awaited.
            notification.Close();
            _currentUnitUpdateService.SelfInitiateIncidentAsync(transactionValue.CreateRequest);
        }

        private void RetryAssignToIncident(IToastNotification notification, ICadUnitAssignToIncidentTransactionValue transactionValue)
        {
            notification.Close();
            _ = AssignToIncidentAsync(transactionValue.ToIncident);
        }

        /// <summary>
        /// Does nothing when there is no current unit. The close is awaited before the assign
        /// starts, so a failure toast from the new attempt is not removed by that close.
        /// </summary>
        private async Task AssignToIncidentAsync(ICadIncident? incident)
        {
            if (_cadService.CurrentUnit != null)
            {
                await _uiContext.ToastNotificationService.CloseAllWithKeyAsync(UnitStatusFailKey);
                await _currentUnitUpdateService.AssignToIncidentAsync(incident);
            }
        }

        private void RetrySetUnitStatus(IToastNotification notification,
            ICadUnitStatusTransactionValue transactionValue)
        {
            notification.Close();

            // A clear-code status with an incident is resent directly only if the unit's current
            // assigned incident still equals the one in the failed transaction. Otherwise the
            // change-status dialog opens with the same update info instead of sending it.
            if (transactionValue.ToStatus.IsClearCode && transactionValue.AssignedIncident != null)
            {
                if (Equals(transactionValue.AssignedIncident, transactionValue.Unit.AssignedIncidents?.AssignedIncident?.Incident))
                {
                    _currentUnitUpdateService.UpdateUnitStatusAsync(transactionValue.UpdateInfo);
                }
                else
                {
                    _uiContext.ShowChangeStatusDialog(transactionValue.UpdateInfo);
                }
            }
            else
                _currentUnitUpdateService.UpdateUnitStatusAsync(transactionValue.UpdateInfo);
        }

        private void PendingMonitorAreasTransactionOnStatusChanged(object? sender, EventArgs e)
        {
            // The method group resolves to the parameterless overload below, so the event is
            // handled on the UI thread.
            _ = _uiContext.DispatchService.InvokeAsync(PendingMonitorAreasTransactionOnStatusChanged);
        }

        private void PendingMonitorAreasTransactionOnStatusChanged()
        {
            // An in-progress transaction closes the old failure toast. An error shows a new one
            // with a retry button.
            if (_pendingMonitorAreasTransaction.IsInProgress)
                _ = _uiContext.ToastNotificationService.CloseAllWithKeyAsync(MonitorAreasFailKey);
            if (_pendingMonitorAreasTransaction.HasError)
            {
                // TransactionType is read from the pending value when the button is clicked and
                // passed on as the keys to resubmit.
                var button = new ToastNotificationButton(Resources.Cad_MonitoredAreasErrorRetry, _ => RetryMonitorAreasTransaction(_pendingMonitorAreasTransaction.Value.TransactionType));
                _uiContext.ToastNotificationService.ShowError(Resources.Cad_MonitoredAreasError, new ToastConfig
                {
                    Button = button,
                    Key = MonitorAreasFailKey,
                    GroupKey = NotificationGroup
                });
            }
        }

        private void RetryMonitorAreasTransaction(ICollection<string>? monitorAreasKeys)
        {
            // Closing the toast is not awaited, and neither is the resubmission to the session.
            _ = _uiContext.ToastNotificationService.CloseAllWithKeyAsync(MonitorAreasFailKey);
            _cadService.CurrentSession.SetMonitorAreasAsync(monitorAreasKeys);
        }

        private void OnCurrentIncidentChanged(object? sender, EntityChangeArgs<ICadIncident?> e)
        {
            // Removed changes are ignored; every other change runs the check on the UI thread
            // without awaiting it.
            if (e.Type != EntityChangeType.Removed)
                _uiContext.DispatchService.InvokeAsync(NotifyIfIncidentAssigned);
        }

        private async void NotifyIfIncidentAssigned()
        {
            // The incident is captured before the await so it can be compared with the current one
            // afterwards.
            ICadIncident? incident = _cadService.CurrentIncident;

            if (incident != null)
            {
                // The notice is skipped for a pending self-assign to this incident and for a
                // self-initiate that will dispatch it.
                if (!(IsSelfAssignToIncident(incident) || IsDispatchingOfIncidentBeingHandled(incident)))
                {
                    // Wait before trying to show the notification so that the caller has an opportunity to 
                    // handle its own incident notification, e.g. previous incident was created and old notification not removed yet
                    await incident.AwaitSummaryOrDetailsAsync();

                    // The current incident may have changed during the wait, so the notice shows
                    // only if the incident id still matches.
                    if (Equals(_cadService.CurrentIncident?.IncidentId, incident.IncidentId))
                        DisplayIncidentAssignedNotification(incident);
                }
            }
            else
            {
                // Having no current incident clears native notifications and any open
                // assigned-incident dialog.
                CloseCurrentNotifications();
            }
        }

        /// <summary>
        /// True when the app is attempting to add an incident for a self unit, e.g. self initiate
        /// </summary>
        private bool IsDispatchingOfIncidentBeingHandled(ICadIncident incident)
        {
            // Returns false when no self-initiate transaction exists.
            return _currentUnitUpdateService.CadUnitSelfInitiateTransactionValue?.WillHandleDispatchingOfIncident(incident.IncidentId) ?? false;
        }
        
        /// <summary>
        /// True when the app is self assigning to an incident
        /// </summary>
        private bool IsSelfAssignToIncident(ICadIncident incident)
        {
            // A failed self-assign does not count, so after an assign error the assigned-incident
            // notice can still appear.
            return _currentUnitUpdateService.CurrentTransactionType == CadUnitPendingTransactionType.AssignToIncident &&
                   !_currentUnitUpdateService.HasError &&
                   Equals(incident.IncidentId, _currentUnitUpdateService.CadUnitAssignToIncidentTransactionValue?.ToIncident?.IncidentId);
        }

        /// <summary>
        /// The try/catch logs failures so that an exception does not escape into the async void
        /// caller.
        /// </summary>
        private void DisplayIncidentAssignedNotification(ICadIncident incident)
        {
            try
            {
                // Close previous notification, e.g. unit already assigned to another incident or discarded previous incident
                CloseNotificationDialogs();

                // VehicleData is null unless a self-initiate transaction with a create request
                // exists.
                var parameters = new NavigationParameters
                {
                    ["Incident"] = incident,
                    ["Unit"] = _cadService.CurrentUnit,
                    ["VehicleData"] = _currentUnitUpdateService.CadUnitSelfInitiateTransactionValue?.CreateRequest
                        ?.RunVehicleSearchAfterCreate
                };
                _uiContext.DialogService.Show<CadAssignedIncidentNotificationViewModel>(parameters);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Failed to show assigned incident {number}", incident?.IncidentNumber);
            }
        }

        private void CloseCurrentNotifications()
        {
            _uiContext.ClearNativeCadNotifications();
            CloseNotificationDialogs();
        }

        private void CloseNotificationDialogs()
        {
            _uiContext.DialogService.Close<CadAssignedIncidentNotificationViewModel>();
        }
        
        /// <summary>
        /// Handlers are detached first so no new events arrive during cleanup. The UI cleanup is
        /// then queued on the dispatcher and not awaited.
        /// </summary>
        public void Dispose()
        {
            _cadService.CurrentIncidentChanged -= OnCurrentIncidentChanged;
            _pendingMonitorAreasTransaction.StatusChanged -= PendingMonitorAreasTransactionOnStatusChanged;
            _currentUnitUpdateService.CurrentUnitPendingTransactionChanged -= OnCurrentUnitPendingTransactionChanged;

            _ = _uiContext.DispatchService.InvokeAsync(() =>
            {
                _uiContext.ClearNativeCadNotifications();
                _ = _uiContext.ToastNotificationService.CloseAllWithGroupKeyAsync(NotificationGroup);
                CloseNotificationDialogs();
            });
        }
    }
}
