/*
 * Turns status changes of an incident's pending edit transactions into error toasts. AddListeners
 * subscribes one handler per transaction kind, and RemoveListeners detaches the same handlers, so
 * both should be called with the same transactions object. Most handlers go through a generic
 * helper. It first closes any toast with that kind's key. If the transaction has an error, it then
 * shows a toast whose Retry button re-executes the transaction with its current value. Comment
 * failures get a button that opens the incident instead of a retry button, and report-number
 * failures get a toast with no button.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions;
using Pelravel.Responder.Cad.Services.Models.Incident.Transactions.Values;
using Pelravel.Responder.Cad.Services.Models.Transaction;
using Pelravel.Responder.Cad.Services.Properties;
using Pelravel.Responder.Cad.ViewModels.Models.Incident;
using Pelravel.Responder.Cad.ViewModels.Navigation;
using Pelravel.Responder.Cad.ViewModels.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using IncidentTypeUpdate = Pelravel.Responder.Core.GatewayClients.Generated.Cad.IncidentTypeUpdate;
using ResponderResources = Pelravel.Responder.Cad.ViewModels.Properties.Resources;

namespace Pelravel.Responder.Cad.ViewModels.Notification;

public class IncidentTransactionNotifier : IIncidentTransactionNotifier
{
    /// <summary>
    /// Each key tags the toasts of one failure kind, so a later status change can close the earlier
    /// toast before showing a new one; nameof makes each value equal its constant's name.
    /// </summary>
    private const string IncidentCommentSendFailKey = nameof(IncidentCommentSendFailKey);
    private const string IncidentGenerateReportFailKey = nameof(IncidentGenerateReportFailKey);
    private const string IncidentDetailsUpdateFailKey = nameof(IncidentDetailsUpdateFailKey);
    private const string IncidentLocationUpdateFailKey = nameof(IncidentLocationUpdateFailKey);
    private const string IncidentSubjectAddFailKey = nameof(IncidentSubjectAddFailKey);
    private const string IncidentSubjectFailKey = nameof(IncidentSubjectFailKey);
    private const string IncidentVehicleAddFailKey = nameof(IncidentVehicleAddFailKey);
    /// <summary>
    /// This value is written out rather than taken from nameof, so it differs from the constant's
    /// name; closing matches on the value, so only this constant's value finds these toasts.
    /// </summary>
    private const string IncidentVehicleFailKey = "IncidentVehicleUpdateFailKey";
    /// <summary>
    /// Supplies the toast service used by every handler and the navigation service used when
    /// opening an incident from a toast.
    /// </summary>
    private readonly IUiContext _uiContext;

    public IncidentTransactionNotifier(IUiContext uiContext)
    {
        _uiContext = uiContext;
    }


    /// <summary>
    /// Each += adds a new subscription, so calling this twice without RemoveListeners makes every
    /// handler run twice per status change.
    /// </summary>
    public void AddListeners(IPendingIncidentTransactions transactions)
    {
        transactions.AddCommentTransaction.StatusChanged += PendingCommentOnStatusChanged;
        transactions.GenerateReportNumberTransaction.StatusChanged += GenerateReportNumberOnStatusChanged;
        transactions.UpdateDetailsTransaction.StatusChanged += UpdateDetailsTransactionOnStatusChanged;
        transactions.UpdateAddressTransaction.StatusChanged += IUpdateAddressTransactionOnStatusChanged;
        transactions.AddPersonTransaction.StatusChanged += AddPersonTransactionOnStatusChanged;
        transactions.UpdatePersonTransactions.StatusChanged += UpdatePersonTransactionOnStatusChanged;
        transactions.DeletePersonTransaction.StatusChanged += DeletePersonTransactionOnStatusChanged;
        transactions.AddVehicleTransaction.StatusChanged += AddVehicleTransactionOnStatusChanged;
        transactions.UpdateVehicleTransactions.StatusChanged += UpdateVehicleTransactionOnStatusChanged;
        transactions.DeleteVehicleTransaction.StatusChanged += DeleteVehicleTransactionOnStatusChanged;
    }



    /// <summary>
    /// Removal matches delegates by target and method, which works here because the same instance
    /// methods on this notifier were added.
    /// </summary>
    public void RemoveListeners(IPendingIncidentTransactions transactions)
    {
        transactions.AddCommentTransaction.StatusChanged -= PendingCommentOnStatusChanged;
        transactions.GenerateReportNumberTransaction.StatusChanged -= GenerateReportNumberOnStatusChanged;
        transactions.UpdateDetailsTransaction.StatusChanged -= UpdateDetailsTransactionOnStatusChanged;
        transactions.UpdateAddressTransaction.StatusChanged -= IUpdateAddressTransactionOnStatusChanged;
        transactions.AddPersonTransaction.StatusChanged -= AddPersonTransactionOnStatusChanged;
        transactions.UpdatePersonTransactions.StatusChanged -= UpdatePersonTransactionOnStatusChanged;
        transactions.DeletePersonTransaction.StatusChanged -= DeletePersonTransactionOnStatusChanged;
        transactions.AddVehicleTransaction.StatusChanged -= AddVehicleTransactionOnStatusChanged;
        transactions.UpdateVehicleTransactions.StatusChanged -= UpdateVehicleTransactionOnStatusChanged;
        transactions.DeleteVehicleTransaction.StatusChanged -= DeleteVehicleTransactionOnStatusChanged;
    }

    private void UpdateDetailsTransactionOnStatusChanged(object? sender, EventArgs e)
    {
        // Details and address failures pass no message parameter, so the second element of the
        // message array is null.
        OnTransactionStatusChanged(sender as IUpdateDetailsTransaction,
            IncidentDetailsUpdateFailKey,
            ResponderResources.CAD_IncidentDetailsUpdateFailed);
    }

    private void IUpdateAddressTransactionOnStatusChanged(object? sender, EventArgs e)
    {
        OnTransactionStatusChanged(sender as IUpdateAddressTransaction,
            IncidentLocationUpdateFailKey,
            ResponderResources.CAD_IncidentLocationUpdateFailed);
    }

    private void AddPersonTransactionOnStatusChanged(object? sender, EventArgs e)
    {
        // Senders of any other type are ignored before Summary is read; Summary becomes the
        // message parameter.
        if (sender is not IAddPersonTransaction transaction)
        {
            return;
        }

        OnTransactionStatusChanged(transaction,
            IncidentSubjectAddFailKey,
            ResponderResources.CAD_IncidentAddPersonFailed,
            transaction.Summary);
    }

    private void UpdatePersonTransactionOnStatusChanged(object? sender, EventArgs e)
    {
        if (sender is not IUpdatePersonTransaction transaction)
        {
            return;
        }

        // The toast key comes from the transaction rather than a fixed constant, so toasts from
        // separate update transactions stay apart when their keys differ.
        OnTransactionStatusChanged(transaction,
            transaction.Key,
            ResponderResources.CAD_IncidentUpdatePersonFailed,
            transaction.Summary);
    }

    private void DeletePersonTransactionOnStatusChanged(object? sender, EventArgs e)
    {
        if (sender is not IDeletePersonTransaction transaction)
        {
            return;
        }

        OnTransactionStatusChanged(transaction,
            IncidentSubjectFailKey,
            ResponderResources.CAD_IncidentRemovePersonFailed,
            transaction.Summary);
    }

    private void AddVehicleTransactionOnStatusChanged(object? sender, EventArgs e)
    {
        if (sender is not IAddVehicleTransaction transaction)
        {
            return;
        }

        OnTransactionStatusChanged(transaction,
            IncidentVehicleAddFailKey,
            ResponderResources.CAD_IncidentAddVehicleFailed,
            transaction.Summary);
    }

    private void UpdateVehicleTransactionOnStatusChanged(object? sender, EventArgs e)
    {
        if (sender is not IUpdateVehicleTransaction transaction)
        {
            return;
        }

        // Uses the same per-transaction key rule as person updates.
        OnTransactionStatusChanged(transaction,
            transaction.Key,
            ResponderResources.CAD_IncidentUpdateVehicleFailed,
            transaction.Summary);
    }

    private void DeleteVehicleTransactionOnStatusChanged(object? sender, EventArgs e)
    {
        if (sender is not IDeleteVehicleTransaction transaction)
        {
            return;
        }

        OnTransactionStatusChanged(transaction,
            IncidentVehicleFailKey,
            ResponderResources.CAD_IncidentRemoveVehicleFailed,
            transaction.Summary);
    }

    /// <summary>
    /// The close runs on every status change, including a successful one, so fixing the edit clears
    /// its old error toast. ConfigureAwait(true) resumes on the captured context before the toast
    /// is shown. As an async void method, exceptions here are not returned to the event raiser.
    /// </summary>
    private async void OnTransactionStatusChanged<T>(IIncidentEditTransaction<T> transaction, string typeKey, string errorMessage, string? errorMessageParam = null)
    {
        await _uiContext.ToastNotificationService.CloseAllWithKeyAsync(typeKey).ConfigureAwait(true);

        if (transaction.HasError)
        {
            // The lambda captures this transaction, so pressing the button retries exactly the
            // edit that failed.
            var button = new ToastNotificationButton(ResponderResources.Cad_RetryButtonText, notification => Retry(notification, transaction));
            // The toast's Key equals typeKey, which is why the close call at the start of the next
            // status change removes it.
            _uiContext.ToastNotificationService.ShowError([errorMessage, errorMessageParam], new ToastConfig { Button = button, Key = typeKey, GroupKey = "cad" });
        }
    }

    private void Retry<T>(IToastNotification notification, IIncidentEditTransaction<T>? transaction)
    {                
        // The toast is closed first. If re-executing raises StatusChanged again, the helper above
        // shows or clears a toast for the new outcome.
        notification.Close();

        transaction?.Execute(transaction.Value);
    }

    /// <summary>
    /// Unlike the generic helper, this handler closes toasts only when the comment has an error, so
    /// a later success leaves an earlier failure toast open.
    /// </summary>
    private async void PendingCommentOnStatusChanged(object? sender, EventArgs e)
    {
        // Check if comment failed to send
        if (sender is IAddCommentTransaction comment and { HasError: true })
        {
            // The dispatch key keeps each incident's comment failures apart; dispatch key 42 gives
            // "IncidentCommentSendFailKey-42", and only that incident's toast is replaced.
            var key = $"{IncidentCommentSendFailKey}-{comment.Incident.IncidentDispatchKey}";
            await _uiContext.ToastNotificationService
                .CloseAllWithKeyAsync(key).ConfigureAwait(true);

            // This local function captures the comment, so the button navigates to the incident
            // the failed comment belongs to.
            void NavigateToIncident(IToastNotification notification)
            {
                ViewIncident(notification, comment.Incident);
            }

            var notificationButton = new ToastNotificationButton(ResponderResources.Cad_NotificationNavigateIncident, NavigateToIncident);

            _uiContext.ToastNotificationService
                .ShowError(ResponderResources.Cad_CommentSendFailed,
                    new ToastConfig
                    {
                        Button = notificationButton,
                        Key = key,
                        GroupKey = "cad"
                    });
        }
    }

    /// <summary>
    /// The close runs before the error check, so any status change clears the previous toast. The
    /// single fixed key allows only one report-number toast at a time across all incidents.
    /// </summary>
    private async void GenerateReportNumberOnStatusChanged(object? sender, EventArgs e)
    {
        await _uiContext
            .ToastNotificationService.CloseAllWithKeyAsync(IncidentGenerateReportFailKey)
            .ConfigureAwait(true);

        // Check if report number generation failed
        if (sender is IPendingIncidentReportNumberGeneration { HasError: true })
        {
            _uiContext.ToastNotificationService
                .ShowError(ResponderResources.Cad_GenerateReportNumberFailed,
                    new ToastConfig { Key = IncidentGenerateReportFailKey, GroupKey = "cad" });
        }
    }

    /// <summary>
    /// The toast is closed even when incident is null, in which case navigation is skipped. The
    /// navigation task is not awaited, so this returns before navigation completes.
    /// </summary>
    private void ViewIncident(IToastNotification notification, ICadIncident incident)
    {
        notification.Close();

        if (incident != null)
        {
            _uiContext.NavigationService.NavigateIncidentExpandedViewAsync(incident);
        }
    }
}
