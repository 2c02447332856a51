/*
 * The records screen's handle on its form notification toasts: the main records view model holds
 * it and destroys it with the screen.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Records.Notifications;

public interface IRecordsNotifier : IDestructible
{
}
