/*
 * The state link error toasts of the search screens, which the search main view model holds and
 * destroys with itself.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Search.Notifications;

public interface ISearchNotifier : IDestructible
{
}
