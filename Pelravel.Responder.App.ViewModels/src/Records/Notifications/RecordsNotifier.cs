/*
 * Turns form notifications into error toasts and owns their lifecycle. Each notification is
 * handled through the UI context's dispatch service. It first closes any toast keyed by the
 * notification Id, so a non-error notification only clears an earlier toast and an error replaces
 * it. Recall errors get a Retry button that re-runs the notification's RetryAction, while submit
 * errors get an Open button that navigates to the form. Every toast carries the shared group key,
 * which Destroy uses to close them all after unsubscribing.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Pelravel.Responder.App.Services.Global.Notifications;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Notifications;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;

namespace Pelravel.Responder.App.ViewModels.Records.Notifications;

public class RecordsNotifier : IRecordsNotifier, IDestructible
{
    /// <summary>
    /// Group key put on every toast this class shows, so Destroy can close all of them in one call.
    /// </summary>
    public const string NotificationGroup = "records";
    private readonly IFormNotificationService _formNotificationService;
    private readonly IFormsService _formsService;
    private readonly IUiContext _uiContext;

    public RecordsNotifier(IUiContext uiContext, IFormNotificationService formNotificationService,
        IFormsService formsService)
    {
        _formNotificationService = formNotificationService;
        _formsService = formsService;
        _uiContext = uiContext;
        // Subscribed for the object's whole life; Destroy is the only place that removes this
        // handler.
        _formNotificationService.NotificationReceived += FormNotificationServiceOnNotificationReceived;
    }

    private void FormNotificationServiceOnNotificationReceived(object sender, FormNotificationEventArgs args)
    {
        // The handler does no work itself; handling is queued through the dispatch service before
        // any toast is touched.
        _uiContext.DispatchService.InvokeAsync(() => OnFormNotificationReceived(args));
    }

    private async Task OnFormNotificationReceived(FormNotificationEventArgs args)
    {
        // This runs for every notification type, so a later success for the same Id removes the
        // error toast that an earlier failure left.
        await _uiContext.ToastNotificationService.CloseAllWithKeyAsync(args.Id);
        // Only errors raise a toast, and transaction types outside these three cases show nothing
        // after the close above.
        if (args.Type == NotificationType.Error)
            switch (args.TransactionType)
            {
                case FormTransactionType.FailedToRecall:
                    ShowRecallError(args);
                    break;
                case FormTransactionType.FailedToSubmit:
                    ShowSubmitError(args, Resources.Records_FailedToSubmitError);
                    break;
                case FormTransactionType.FailedToSubmitDueToValidationErrors:
                    ShowSubmitError(args, Resources.Records_FailedToSubmitValidationError);
                    break;
            }
    }

    private void ShowSubmitError(FormNotificationEventArgs args, string toastMessage)
    {
        // Keying by args.Id ties the toast to one transaction, which lets the handler above and
        // the button actions close exactly this toast.
        var c = new ToastConfig
        {
            Key = args.Id,
            GroupKey = NotificationGroup,
            Button = new ToastNotificationButton(Infrastructure.ViewModels.Properties.Resources.Infrastructure_Open,
                new AsyncActionCommand(() => NavigateFormAsync(args)))
        };
        _uiContext.ToastNotificationService.ShowError(toastMessage, c);
    }

    private void ShowRecallError(FormNotificationEventArgs args)
    {
        var c = new ToastConfig
        {
            Key = args.Id,
            GroupKey = NotificationGroup,
            Button = new ToastNotificationButton(Infrastructure.ViewModels.Properties.Resources.Infrastructure_Retry,
                new AsyncActionCommand(() => RetryRecallAsync(args)))
        };
        _uiContext.ToastNotificationService.ShowError(Resources.Records_RecallError, c);
    }

    /// <summary>
    /// The toast is closed before the retry runs, so a notification raised by the retry is not
    /// shown next to a stale toast.
    /// </summary>
    private async Task RetryRecallAsync(FormNotificationEventArgs args)
    {
        await _uiContext.ToastNotificationService.CloseAllWithKeyAsync(args.Id);
        await args.RetryAction();
    }

    private async Task NavigateFormAsync(FormNotificationEventArgs args)
    {
        // The form is looked up by FormId when Open is pressed, not when the toast is shown.
        var form = _formsService.GetForm(args.FormId);
        await _uiContext.ToastNotificationService.CloseAllWithKeyAsync(args.Id);
        await _uiContext.NavigationService.NavigateFormExpandedViewAsync(form);
    }

    public void Destroy()
    {
        _formNotificationService.NotificationReceived -= FormNotificationServiceOnNotificationReceived;
        _uiContext.ToastNotificationService.CloseAllWithGroupKeyAsync(NotificationGroup);
    }
}
