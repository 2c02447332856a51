/*
 * Bindable toast host exposing the notifications and a visibility flag with change notification;
 * as an IDestructible, its owner can tear it down through Destroy.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Notifications;

public interface IToastNotificationViewModel : INotifyPropertyChanged, IDestructible
{
    IReadOnlyCollection<IToastNotification> Notifications { get; }
    bool IsVisible { get; }
}
