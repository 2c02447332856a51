/*
 * Watches the CAD service, the current unit's pending transactions and the pending monitor-areas
 * transaction, and turns their state changes into notifications for the user. Failed unit status
 * updates, self-assigns, self-initiates and monitor-area changes become error toasts with a retry
 * button. Each failure kind reuses one key, so a new attempt closes the old toast. When the
 * current incident changes, it shows an in-app assigned-incident dialog if the user is logged in
 * and the app is active, and otherwise a native toast with sound and a navigate button. Incident
 * adds and removes from the change stream register or unregister transaction listeners, and
 * Dispose detaches every subscription and closes the notifications this class raised.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.MonitorAreas;
using Pelravel.Responder.Cad.Services.Models.Unit;
using Pelravel.Responder.Cad.Services.Services;
using Pelravel.Responder.Cad.ViewModels.Extensions;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Infrastructure.Platform.AppActivity;
using Pelravel.Responder.Infrastructure.Platform.Notifications;
using Pelravel.Responder.Infrastructure.Util.Logging;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.Cad.ViewModels.Notification
{
	public class CadNotifier : ICadNotifier, IDisposable
	{
		/// <summary>
		/// Group key shared by error toasts and native toasts, so ClearNativeNotifications and
		/// ClearAllToasts can close everything this class raised in one call each.
		/// </summary>
		public const string NotificationGroup = "cad";

		/// <summary>
		/// Per-failure toast keys: closing by key removes a stale error before a new attempt or a
		/// retry.
		/// </summary>
		private const string MonitorAreasFailKey = "MonitorAreasFailKey";
		private const string UnitStatusFailKey = "UnitStatusFailKey";

		private readonly ILogger<ICadNotifier> _logger;
		private readonly ICadService _cadService;
		private readonly ICurrentUnitUpdateService _currentUnitUpdateService;
		private readonly IUiContext _uiContext;
		private readonly ILoginManager _loginManager;
		private readonly IApplicationActivityMonitor _activityMonitor;
		private readonly INotificationService _notificationService;
		private readonly IIncidentTransactionNotifier _incidentTransactionNotifier;
		private readonly IPendingMonitorAreasTransaction _pendingMonitorAreasTransaction;
		private readonly IDisposable _incidentConnection;

		/// <summary>
		/// Last failed status-update value. The retry button's lambda reads this field when
		/// clicked, so a later status failure changes what an earlier toast's button retries.
		/// </summary>
		private ICadUnitStatusTransactionValue _failedUnitTransactionValue;

		public CadNotifier(
			ILogger<ICadNotifier> logger,
			ICadService cadService,
			ICurrentUnitUpdateService currentUnitUpdateService,
			IUiContext uiContext,
			ILoginManager loginManager,
			IApplicationActivityMonitor activityMonitor,
			INotificationService notificationService,
			IIncidentTransactionNotifier incidentTransactionNotifier
		)
		{
			_logger = logger;
			_cadService = cadService;
			_uiContext = uiContext;
			_currentUnitUpdateService = currentUnitUpdateService;
			// Read once from the session that is current at construction, and the StatusChanged
			// subscription below stays on that instance.
			_pendingMonitorAreasTransaction = _cadService.CurrentSession.PendingMonitorAreasTransaction;
			_loginManager = loginManager;
			_activityMonitor = activityMonitor;
			_notificationService = notificationService;
			_incidentTransactionNotifier = incidentTransactionNotifier;

			_cadService.CurrentIncidentChanged += OnCurrentIncidentChanged;
			_pendingMonitorAreasTransaction.StatusChanged += PendingMonitorAreasTransactionOnStatusChanged;
			_currentUnitUpdateService.CurrentUnitPendingTransactionChanged += OnCurrentUnitPendingTransactionChanged;
			// Kept so Dispose can end the incident change subscription.
			_incidentConnection = _cadService.ConnectToIncidentChanges().Subscribe(OnIncidentsChanged);
		}

		/// <summary>
		/// Dispatches the toast work to the UI context and reads CurrentUnit at dispatch time
		/// rather than when the event fired.
		/// </summary>
		private async void OnCurrentUnitPendingTransactionChanged(object sender, EventArgs e) =>
			await _uiContext.DispatchService.InvokeAsync(() =>
			{
				DisplayUnitUpdateErrorMessage(_cadService.CurrentUnit);
			});

		private void DisplayUnitUpdateErrorMessage(ICadUnit cadUnit)
		{
			// While an update is running, the old error toast is closed so it does not sit beside
			// the new attempt. The close is not awaited.
			if (_currentUnitUpdateService.IsUpdateInProgress) _uiContext.ToastNotificationService.CloseAllWithKeyAsync(UnitStatusFailKey);

			// With no unit or no error, nothing is shown, but the close above has already run.
			if (cadUnit == null || !_currentUnitUpdateService.HasError) return;

			string errorMessage = string.Empty;
			ToastNotificationButton tryAgainButton = null;

			// Each transaction type picks its message and retry action. Any other type leaves the
			// message empty and no button, and that toast is still shown.
			switch (_currentUnitUpdateService.CurrentTransactionType)
			{
				case CadUnitPendingTransactionType.UpdateStatus:
				{
					_failedUnitTransactionValue = _currentUnitUpdateService.CadUnitStatusTransactionValue;
					errorMessage = string.Format(
						Properties.Resources.Cad_StatusUpdateError,
						_failedUnitTransactionValue.FromStatus?.UnitStatus?.ToDisplayString(),
						_failedUnitTransactionValue.ToStatus?.UnitStatus?.ToDisplayString()
					);
					tryAgainButton = new ToastNotificationButton(Properties.Resources.Cad_TryAgain, notification => RetrySetUnitStatus(notification, _failedUnitTransactionValue));

					break;
				}
				case CadUnitPendingTransactionType.SelfAssign:
				{
					errorMessage = Properties.Resources.Cad_SelfAssignFailed;
					tryAgainButton = new ToastNotificationButton(Properties.Resources.Cad_TryAgain, notification => RetryAssignToIncident(notification, _currentUnitUpdateService.CadUnitAssignToIncidentTransactionValue));
					break;
				}
				case CadUnitPendingTransactionType.SelfInitiate:
				{
					errorMessage = Properties.Resources.Cad_CreateIncidentError;
					tryAgainButton = new ToastNotificationButton(Properties.Resources.Cad_TryAgain, notification => RetrySelfInitiate(notification, _currentUnitUpdateService.CadUnitSelfInitiateTransactionValue));
					break;
				}
			}

			// The service's detailed error goes on its own line under the summary message.
			if (!string.IsNullOrWhiteSpace(_currentUnitUpdateService.DetailedError)) errorMessage += Environment.NewLine + _currentUnitUpdateService.DetailedError;

			// Shown under UnitStatusFailKey, so the next in-progress update or
			// AssignToIncidentAsync removes it.
			_uiContext.ToastNotificationService.ShowError(errorMessage, new ToastConfig
			{
				Button = tryAgainButton,
				Key = UnitStatusFailKey,
				GroupKey = NotificationGroup
			});
		}

		/// <summary>
		/// Closes the toast, then resubmits the original create request. The task is not awaited,
		/// so a new failure comes back through the pending-transaction event.
		/// </summary>
		private void RetrySelfInitiate(IToastNotification notification, ICadUnitSelfInitiateTransactionValue transactionValue)
		{
			notification.Close();
			_currentUnitUpdateService.SelfInitiateIncidentAsync(transactionValue.CreateRequest);
		}

		private void RetryAssignToIncident(IToastNotification notification, ICadUnitAssignToIncidentTransactionValue transactionValue)
		{
			notification.Close();
			AssignToIncidentAsync(transactionValue.ToIncident);
		}

		/// <summary>
		/// Does nothing without a current unit. Otherwise it waits for stale failure toasts to
		/// close before assigning again.
		/// </summary>
		private async Task AssignToIncidentAsync(ICadIncident incident)
		{
			if (_cadService.CurrentUnit == null) return;

			await _uiContext.ToastNotificationService.CloseAllWithKeyAsync(UnitStatusFailKey);
			await _currentUnitUpdateService.AssignToIncidentAsync(incident);
		}

		private void RetrySetUnitStatus(IToastNotification notification, ICadUnitStatusTransactionValue transactionValue)
		{
			notification.Close();

			// When the failed target is a clear code and the transaction named an incident other
			// than the unit's currently assigned one, the status change dialog opens with the
			// saved update info instead of resending directly.
			if (transactionValue.ToStatus.IsClearCode && transactionValue.AssignedIncident != null && !transactionValue.AssignedIncident.Equals(transactionValue.Unit.AssignedIncidents?.AssignedIncident?.Incident))
			{
				CadNavigationExtensions.ShowChangeStatusDialogAsync(_uiContext, transactionValue.UpdateInfo);
				return;
			}

			_currentUnitUpdateService.UpdateUnitStatusAsync(transactionValue.UpdateInfo);
		}

		/// <summary>
		/// Event-handler form that sends the parameterless overload to the UI dispatcher.
		/// </summary>
		private void PendingMonitorAreasTransactionOnStatusChanged(object sender, EventArgs e)
			=> _uiContext.DispatchService.InvokeAsync(PendingMonitorAreasTransactionOnStatusChanged);

		private void PendingMonitorAreasTransactionOnStatusChanged()
		{
			// Same pattern as the unit errors: close the stale toast when an attempt starts, and
			// show a fresh one with a retry button on error.
			if (_pendingMonitorAreasTransaction.IsInProgress) _uiContext.ToastNotificationService.CloseAllWithKeyAsync(MonitorAreasFailKey);

			if (_pendingMonitorAreasTransaction.HasError)
			{
				// The lambda reads Value when the button is clicked, not when the toast is shown.
				var button = new ToastNotificationButton(Properties.Resources.Cad_MonitoredAreasErrorRetry, _ => RetryMonitorAreasTransaction(_pendingMonitorAreasTransaction.Value.TransactionType));
				_uiContext.ToastNotificationService.ShowError(Properties.Resources.Cad_MonitoredAreasError, new ToastConfig
				{
					Button = button,
					Key = MonitorAreasFailKey,
					GroupKey = NotificationGroup
				});
			}
		}

		/// <summary>
		/// Closes the monitor-areas error toast and resubmits through the current session. Neither
		/// call is awaited.
		/// </summary>
		private void RetryMonitorAreasTransaction(ICollection<string> monitorAreasKeys)
		{
			_uiContext.ToastNotificationService.CloseAllWithKeyAsync(MonitorAreasFailKey);
			_cadService.CurrentSession.SetMonitorAreasAsync(monitorAreasKeys);
		}

		#region Incident Assigned

		private void OnCurrentIncidentChanged(object sender, EntityChangeArgs<ICadIncident> e)
		{
			// Updates to the same incident are ignored. Any other change type re-evaluates on the
			// UI thread.
			if (e.Type != EntityChangeType.Updated) _uiContext.DispatchService.InvokeAsync(NotifyIfIncidentAssigned);
		}

		/// <summary>
		/// Runs as a fire-and-forget dispatched action, which is why it is async void.
		/// </summary>
		private async void NotifyIfIncidentAssigned()
		{
			var incident = _cadService.CurrentIncident;

			if (incident != null)
			{
				// Suppresses the notification when the unit caused the assignment itself: a
				// pending, non-failed self-assign to this incident, or a self-initiate that will
				// handle dispatching this incident.
				var selfAssignInProgress = IsSelfAssignToIncident(incident);
				var alreadyAssigned = IsDispatchingOfIncidentBeingHandled(incident);

				if (!selfAssignInProgress && !alreadyAssigned)
				{
					// Waits for summary or details so the notification has data. The current
					// incident may change during the wait, so the id is rechecked and a superseded
					// incident is dropped.
					await incident.AwaitSummaryOrDetailsAsync();
					if (Equals(_cadService.CurrentIncident?.IncidentId, incident.IncidentId))
					{
						if (CanShowInAppNotification())
						{
							DisplayIncidentAssignedNotification(incident);
						}
						else
						{
							DisplayNativeIncidentAssignedNotification(incident);
						}
					}
				}
			}
			else
			{
				// The current incident was cleared, so both native toasts and the assigned dialog
				// are removed.
				CloseCurrentNotifications();
			}
		}

		/// <summary>
		/// False when no self-initiate transaction is recorded.
		/// </summary>
		private bool IsDispatchingOfIncidentBeingHandled(ICadIncident incident) => _currentUnitUpdateService.CadUnitSelfInitiateTransactionValue?.WillHandleDispatchingOfIncident(incident.IncidentId) ?? false;

		private bool IsSelfAssignToIncident(ICadIncident incident)
		{
			return _currentUnitUpdateService.CurrentTransactionType == CadUnitPendingTransactionType.SelfAssign &&
				!_currentUnitUpdateService.HasError &&
				Equals(incident.IncidentId, _currentUnitUpdateService.CadUnitAssignToIncidentTransactionValue?.ToIncident?.IncidentId);
		}

		/// <summary>
		/// Requires a login state other than LoggedOut and an active app. For example, an inactive
		/// app gets the native toast instead.
		/// </summary>
		private bool CanShowInAppNotification() => _loginManager.State != LoginState.LoggedOut && _activityMonitor.IsActive;

		private void DisplayIncidentAssignedNotification(ICadIncident incident)
		{
			try
			{
				// Closes any earlier assigned-incident dialog, so only the newest one is open.
				CloseNotificationDialogs();
				// VehicleData is null when no self-initiate create request exists.
				var parameters = new NavigationParameters
				{
					["Incident"] = incident,
					["Unit"] = _cadService.CurrentUnit,
					["VehicleData"] = _currentUnitUpdateService.CadUnitSelfInitiateTransactionValue?.CreateRequest?.RunVehicleSearchAfterCreate
				};
				_uiContext.DialogService.Show<CadAssignedIncidentNotificationViewModel>(parameters);
			}
			catch (Exception e)
			{
				// Logged and not rethrown, so a failure here does not propagate out of the
				// dispatched async void caller.
				_logger.LogError(e, "Failed to show assigned incident {number}", incident?.IncidentNumber);
			}
		}

		private void DisplayNativeIncidentAssignedNotification(ICadIncident incident)
		{
			try
			{
				// Removes earlier native toasts in the group, so only the newest assignment
				// remains.
				ClearNativeNotifications();

				var nativeButton = new NativeToastButton(Properties.Resources.Cad_NotificationNavigateIncident, new ActionCommand(() => _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(incident)));
				var audio = new NativeToastAudio(_uiContext.AudioService.BuildMsAppxUri("IncidentDispatchNotification.wav"));
				// Title is the full address text. The subtitle joins nature and modifying
				// circumstance on separate lines, and the attribution joins the header and the
				// unit call sign with the separator resource.
				var nativeToastModel = new NativeToastConfig(incident.Location?.Address?.FullText, nativeButton)
				{
					Subtitle = TextUtil.ConcatenateWithSeparator(Environment.NewLine, incident.Nature?.Nature?.ToDisplayString(), incident.Nature?.ModifyingCircumstance?.ToDisplayString()),
					Attribution = TextUtil.ConcatenateWithSeparator(Properties.Resources.Cad_AssignedNotificationSeparator, Properties.Resources.Cad_AssignedNotificationHeader, _cadService.CurrentUnit?.CallSign),
					Audio = audio,
					GroupKey = NotificationGroup
				};

				_notificationService.DisplayToast(nativeToastModel);
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Failed to show native notification for assigned incident {number}", incident?.IncidentNumber);
			}
		}

		private void CloseCurrentNotifications()
		{
			ClearNativeNotifications();
			CloseNotificationDialogs();
		}

		private void CloseNotificationDialogs()
		{
			_uiContext.DialogService.Close<CadAssignedIncidentNotificationViewModel>();
		}

		#endregion Incident Assigned

		/// <summary>
		/// Add registers listeners on the new incident's transactions and Remove unregisters them.
		/// Other change reasons are ignored.
		/// </summary>
		private void OnIncidentsChanged(IChangeSet<ICadIncident, string> changeSet)
		{
			foreach (var change in changeSet)
			{
				switch (change.Reason)
				{
					case ChangeReason.Add:
						_incidentTransactionNotifier.AddListeners(change.Current.Transactions);
						break;

					case ChangeReason.Remove:
						_incidentTransactionNotifier.RemoveListeners(change.Current.Transactions);
						break;
				}
			}
		}

		private void ClearNativeNotifications() => _notificationService.CloseAllWithGroupKey(NotificationGroup);

		private void ClearAllToasts() => _uiContext.ToastNotificationService.CloseAllWithGroupKeyAsync(NotificationGroup);

		#region IDisposable

		/// <summary>
		/// Detaches the three event handlers and the incident stream first so no handler runs
		/// during cleanup, then closes native toasts, in-app toasts and the assigned dialog.
		/// </summary>
		public void Dispose()
		{
			_cadService.CurrentIncidentChanged -= OnCurrentIncidentChanged;
			_pendingMonitorAreasTransaction.StatusChanged -= PendingMonitorAreasTransactionOnStatusChanged;
			_currentUnitUpdateService.CurrentUnitPendingTransactionChanged -= OnCurrentUnitPendingTransactionChanged;
			_incidentConnection?.Dispose();

			ClearNativeNotifications();
			ClearAllToasts();
			CloseNotificationDialogs();
		}

		#endregion IDisposable
	}
}
