/*
 * Shows or hides the toast list based on login state and exposes the toast service's notifications
 * for binding. Each login StateChanged starts UpdateStateAsync without waiting for it. A locked
 * session hides the toasts but keeps them, logging out hides them and closes them all, and any
 * other state shows them. IsVisible starts false until the first state change. Destroy removes the
 * subscription and closes every notification.
 */
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using System.Collections.Generic;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Login.Login;

namespace Pelravel.Responder.App.ViewModels.Global.Main
{
  public class ToastNotificationListViewModel :
      BaseViewModel,
      IToastNotificationViewModel,
      IDestructible
  {
    private readonly IToastNotificationService _toastNotificationService;
    private readonly ILoginManager _loginManager;
    private bool _isVisible;

    public ToastNotificationListViewModel(
      IToastNotificationService toastNotificationService,
      ILoginManager loginManager)
    {
      _toastNotificationService = toastNotificationService;
      _loginManager = loginManager;

      _loginManager.StateChanged += LoginManagerOnStateChanged;
    }

    public IReadOnlyCollection<IToastNotification> Notifications => _toastNotificationService.Notifications;

    public bool IsVisible
    {
      get => _isVisible;
      private set => SetProperty(ref _isVisible, value);
    }

    private void LoginManagerOnStateChanged(object sender, LoginStateEventArgs e)
    {
      // The task is discarded, so the handler returns without waiting for notifications to close.
      _ = UpdateStateAsync();
    }

    private async Task UpdateStateAsync()
    {
      // Reads the manager's current state rather than the event arguments. Locked is checked
      // first, so a locked state only hides the toasts and never closes them.
      if (_loginManager.State.IsLocked())
      {
        IsVisible = false;
      }
      else if (_loginManager.State.IsLoggedOut())
      {
        // Hidden before the await, so the list disappears while the notifications are still
        // closing.
        IsVisible = false;

        await _toastNotificationService.CloseAllAsync();
      }
      else
      {
        IsVisible = true;
      }
    }

    public async void Destroy()
    {
      // Unsubscribed first, so no later login change can show the list while notifications are
      // being closed.
      _loginManager.StateChanged -= LoginManagerOnStateChanged;

      await _toastNotificationService.CloseAllAsync();
    }
  }
}
