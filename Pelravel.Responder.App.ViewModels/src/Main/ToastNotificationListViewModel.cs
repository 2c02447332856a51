/*
 * Exposes the toast notification service's notifications and controls whether they are shown,
 * based on the login state. Each login state change checks the state again: locked hides the
 * toasts but keeps them, logged out hides them and closes them all, and any other state shows
 * them. Visibility starts false until the first state change arrives. Destroy removes the
 * subscription and closes any remaining notifications.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.App.ViewModels.Main
{
    public class ToastNotificationListViewModel : ViewModelBase, IToastNotificationViewModel, IDestructible
    {
        private readonly IToastNotificationService _toastNotificationService;
        private readonly ILoginManager _loginManager;
        private bool _isVisible;

        public ToastNotificationListViewModel(IToastNotificationService toastNotificationService, ILoginManager loginManager)
        {
            _toastNotificationService = toastNotificationService;
            _loginManager = loginManager;

            _loginManager.StateChanged += LoginManagerOnStateChanged;
        }

        /// <summary>
        /// Reads straight from the service each time, so this view model keeps no copy of its own.
        /// </summary>
        public IReadOnlyCollection<IToastNotification> Notifications => _toastNotificationService.Notifications;
        
        public bool IsVisible
        {
            get => _isVisible;
            private set => SetProperty(ref _isVisible, value);
        }
        
        
        private void LoginManagerOnStateChanged(object sender, LoginStateEventArgs e)
        {
            // The returned task is not awaited, so the handler returns before CloseAllAsync
            // finishes in the logged-out case.
            UpdateStateAsync();
        }

        private async Task UpdateStateAsync()
        {
            if (_loginManager.State.IsLocked())
            {
                // While locked the toasts are only hidden, so they are still there when the
                // session is unlocked.
                IsVisible = false;
            }
            else if (_loginManager.State.IsLoggedOut())
            {
                IsVisible = false;
                // Visibility is cleared before closing, so the list is already hidden while the
                // notifications close.
                await _toastNotificationService.CloseAllAsync();
            }
            else
            {
                IsVisible = true;
            }
        }
        
        public async void Destroy()
        {
            // The subscription is removed first, so no state change can show the list again while
            // the notifications close.
            _loginManager.StateChanged -= LoginManagerOnStateChanged;
            await _toastNotificationService.CloseAllAsync();
        }
    }
}
