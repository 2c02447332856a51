/*
 * Two notification types: a resolved notice and a non-fatal error.
 */
namespace Pelravel.Responder.App.Services.Global.Notifications
{

    /// <summary>
    /// The notification types for which a notification id will be emitted if the user puts focus on this app.
    /// </summary>
    public enum NotificationType
    {
        /// <summary>
        /// First member and therefore value 0, so an unset NotificationType reads as Resolved.
        /// </summary>
        Resolved,

        /// <summary>
        /// A non-fatal error occurred.
        /// </summary>
        Error
    }
}
