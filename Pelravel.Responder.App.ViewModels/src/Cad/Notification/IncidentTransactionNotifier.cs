/*
 * Listens for incident transaction notifications and turns failed ones into error toasts on the UI
 * thread. The constructor subscribes to the notification service's event and Destroy unsubscribes,
 * so an instance keeps receiving until it is destroyed. Each notification is passed to the
 * dispatcher. There, any toast already shown under the notification's Id is closed, and only then
 * does an Error type pick a message and button by transaction type. Toasts are keyed by that Id,
 * so a later notification for the same transaction, of any type, clears the earlier error.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Cad.Models.Incident.Notifications;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Cad.Properties;
using Pelravel.Responder.App.Services.Global.Notifications;
using InfrastructureResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using System;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.ViewModels.Cad.Notification;

/// <summary>
/// Defines a service for notifying about the state of CAD incident transactions
/// </summary>
public class IncidentTransactionNotifier : IIncidentTransactionNotifier, IDestructible
{
    private readonly IUiContext _uiContext;
    private readonly IIncidentNotificationService _incidentNotificationService;

    public IncidentTransactionNotifier(IUiContext uiContext, IIncidentNotificationService incidentNotificationService)
    {
        _uiContext = uiContext;
        _incidentNotificationService = incidentNotificationService;

        // The handler is attached here and removed only in Destroy; until then the service holds a
        // reference to this instance.
        _incidentNotificationService.NotificationReceived += IncidentNotificationServiceOnNotificationReceived;
    }

    private void IncidentNotificationServiceOnNotificationReceived(object sender, IncidentNotificationEventArgs args)
    {
        // Toast work runs through the dispatcher rather than on the raising thread; the returned
        // task is not awaited, so this handler returns before any toast is closed or shown.
        _uiContext.DispatchService.InvokeAsync(
            () => OnIncidentNotificationReceived(args)
        );
    }

    private async Task OnIncidentNotificationReceived(IncidentNotificationEventArgs args)
    {
        // Closing comes before the type check, so a non-error notification still removes an error
        // toast shown earlier for the same Id.
        await _uiContext.ToastNotificationService.CloseAllWithKeyAsync(args.Id);

        // Only errors produce a new toast; every other type ends here after the close.
        if (args.Type != NotificationType.Error)
        {
            return;
        }

        switch (args.TransactionType)
        {
            // A failed comment offers a jump to the incident rather than a retry.
            case IncidentTransactionType.AddComment:
                ShowErrorNotificationWithNavigateIncident(args, Resources.Cad_CommentSendFailed);
                break;
            // A failed report number request shows its message with no button at all.
            case IncidentTransactionType.GenerateReportNumber:
                ShowErrorNotificationWithoutButton(args, Resources.Cad_GenerateReportNumberFailed);
                break;

            // Incident
            case IncidentTransactionType.UpdateDetails:
                // Detail, location, person and vehicle changes all offer Retry, but only when the
                // notification carries a retry action.
                ShowErrorNotificationWithRetry(args, Resources.CAD_IncidentDetailsUpdateFailed);
                break;
            case IncidentTransactionType.UpdateAddress:
                ShowErrorNotificationWithRetry(args, Resources.CAD_IncidentLocationUpdateFailed);
                break;

            // Person
            case IncidentTransactionType.AddPerson:
                ShowErrorNotificationWithRetry(args, Resources.CAD_IncidentAddPersonFailed);
                break;
            case IncidentTransactionType.UpdatePerson:
                ShowErrorNotificationWithRetry(args, Resources.CAD_IncidentUpdatePersonFailed);
                break;
            case IncidentTransactionType.DeletePerson:
                ShowErrorNotificationWithRetry(args, Resources.CAD_IncidentRemovePersonFailed);
                break;

            // Vehicle
            case IncidentTransactionType.AddVehicle:
                ShowErrorNotificationWithRetry(args, Resources.CAD_IncidentAddVehicleFailed);
                break;
            case IncidentTransactionType.UpdateVehicle:
                ShowErrorNotificationWithRetry(args, Resources.CAD_IncidentUpdateVehicleFailed);
                break;
            case IncidentTransactionType.DeleteVehicle:
                ShowErrorNotificationWithRetry(args, Resources.CAD_IncidentRemoveVehicleFailed);
                break;

            // Any transaction type not listed throws inside the dispatched call, after the earlier
            // toast for this Id has already been closed.
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    private void ShowErrorNotificationWithoutButton(IncidentNotificationEventArgs args, string errorMessage)
    {
        ShowErrorNotification(args, null, errorMessage);
    }

    private void ShowErrorNotificationWithRetry(IncidentNotificationEventArgs args, string errorMessage)
    {
        ToastNotificationButton button = null;

        // Without a retry action the toast gets no button, the same result as the no-button path.
        if (args.RetryAction != null)
        {
            button = new ToastNotificationButton(InfrastructureResources.Infrastructure_Retry, x => RetryTransaction(x, args.RetryAction));
        }

        ShowErrorNotification(args, button, errorMessage);
    }

    private void ShowErrorNotificationWithNavigateIncident(IncidentNotificationEventArgs args, string errorMessage)
    {
        ToastNotificationButton button = new ToastNotificationButton(Resources.Cad_NotificationNavigateIncident, x => ViewIncident(x, args.Incident));

        ShowErrorNotification(args, button, errorMessage);
    }

    private void ShowErrorNotification(IncidentNotificationEventArgs args, ToastNotificationButton button, string errorMessage)
    {
        // If there is no message we just show the default message
        if (!string.IsNullOrEmpty(args.TransactionSummary))
        {
            // The resource text is a format string with the summary as its first argument; e.g. a
            // summary of "Vehicle 2" fills placeholder {0}. A null or empty summary leaves the
            // resource text as it is.
            errorMessage = string.Format(errorMessage, args.TransactionSummary);
        }

        // Key ties the toast to the transaction Id so CloseAllWithKeyAsync can later find it;
        // dismissing with the close button runs the notification's CancelAction when one is set.
        _uiContext.ToastNotificationService.ShowError(
            errorMessage,
            new ToastConfig
            {
                Button = button,
                Key = args.Id,
                GroupKey = "cad",
                CloseButtonAction = () => { args.CancelAction?.Invoke(); }
            }
        );
    }

    private void ViewIncident(IToastNotification notification, ICadIncident incident)
    {
        // The toast closes before navigation starts; a null incident only closes it.
        notification.Close();

        if (incident != null)
        {
            // The navigation task is not awaited, and ShowSummary is passed explicitly as the
            // action to take once the expanded view opens.
            _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(incident, navigationActions: CadIncidentNavigationActions.ShowSummary);
        }
    }

    private void RetryTransaction(IToastNotification notification, Func<Task> retryAction)
    {
        // The toast closes first, then the retry starts; its task is not awaited, so exceptions
        // from it are not observed in this method.
        notification.Close();

        retryAction?.Invoke();
    }

    public void Destroy()
    {
        // Removes the only subscription made in the constructor; after this no further
        // notifications reach the instance.
        _incidentNotificationService.NotificationReceived -= IncidentNotificationServiceOnNotificationReceived;
    }
}
