namespace Pelravel.Responder.App.Services.Records.Notifications;

/// <summary>
/// Processes notification responses relating to a form that was recorded in TDR history
/// </summary>
public interface IFormNotificationService
{
    /// <summary>
    /// Raised when a notification is processed and relevant to the app
    /// </summary>
    event EventHandler<FormNotificationEventArgs>? NotificationReceived;
}
