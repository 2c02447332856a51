/*
 * The CAD notifier: it raises the CAD toasts and the assigned-incident dialog while it lives, and
 * its owner ends it by disposing it.
 */
namespace Pelravel.Responder.App.ViewModels.Cad.Notification;

public interface ICadNotifier : IDisposable
{
}
