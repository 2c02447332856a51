/*
 * View model for the toast area exposing notifications and an IsVisible flag, with property-change
 * events and teardown through Destroy.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.ComponentModel;

namespace Pelravel.Responder.Infrastructure.ViewModels.Notifications
{
    public interface IToastNotificationViewModel : INotifyPropertyChanged, IDestructible
    {
        IReadOnlyCollection<IToastNotification> Notifications { get; }
        bool IsVisible { get; }
    }
}
