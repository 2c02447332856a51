/*
 * Adds error reporting, keyed by form and transaction type, to the public notification service.
 */
using System;
using System.Threading.Tasks;
using Pelravel.Responder.App.Services.Records.Notifications;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Form.Notifications
{
    /// <summary>
    /// Private extension of the public API
    /// </summary>
    public interface IFormNotificationServiceInternal : IFormNotificationService
    {
        /// <summary>
        /// The action is optional and defaults to null. NotifyErrorResolved uses the same form id
        /// and type.
        /// </summary>
        void NotifyError(string formId, FormTransactionType type, Func<Task>? action = null);
        void NotifyErrorResolved(string formId, FormTransactionType type);
    }
}
