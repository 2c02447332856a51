/*
 * Publishes form error notifications and their resolution as events to anyone subscribed. Each
 * call builds the event arguments and raises NotificationReceived synchronously on the caller's
 * thread. With no subscribers, nothing happens.
 */
using Pelravel.Responder.App.Services.Global.Notifications;
using Pelravel.Responder.App.Services.Records.Notifications;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Notifications
{
    public class FormNotificationService : IFormNotificationServiceInternal
    {
        public event EventHandler<FormNotificationEventArgs>? NotificationReceived;

        /// <summary>
        /// The optional action travels unchanged in the event arguments for handlers to use.
        /// </summary>
        public void NotifyError(string? formId, FormTransactionType type, Func<Task>? action = null)
        {
            var eventArgs = new FormNotificationEventArgs(formId, type, NotificationType.Error, action);
            NotificationReceived?.Invoke(this, eventArgs);
        }

        /// <summary>
        /// Resolution is reported with the Success notification type and no action.
        /// </summary>
        public void NotifyErrorResolved(string? formId, FormTransactionType type)
        {
            var eventArgs = new FormNotificationEventArgs(formId, type, NotificationType.Resolved);
            NotificationReceived?.Invoke(this, eventArgs);
        }
    }
}
