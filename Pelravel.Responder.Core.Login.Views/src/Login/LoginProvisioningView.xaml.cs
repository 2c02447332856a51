/*
 * Drives the PIN creation screen, where the Pin and ConfirmPin boxes share one
 * LoginProvisioningViewModel taken from DataContext. Focus events set the view model's
 * IsConfirmingPin flag, and that flag picks which box receives forwarded digit, backspace and
 * delete keys. Pin cannot lose focus while its content fails validation, and any PIN change clears
 * the view model's errors.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Core.Login.ViewModels.Login;
using Pelravel.Responder.Core.Login.Views.Helper;

namespace Pelravel.Responder.Core.Login.Views.Login
{
    public partial class LoginProvisioningView
    {
        public LoginProvisioningView()
        {
            InitializeComponent();
        }

        public LoginProvisioningViewModel ViewModel => DataContext as LoginProvisioningViewModel;

        private void PinCreationView_OnLoaded(object sender, RoutedEventArgs e)
        {
            Pin.Focus();
        }

        private void Pin_OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Marking the preview event handled keeps focus in Pin until ValidatePin accepts its
            // credentials.
            if (!ViewModel.ValidatePin(Pin.Credentials))
            {
                e.Handled = true;
            }
        }

        private void Pin_OnGotFocus(object sender, RoutedEventArgs e)
        {
            ViewModel.IsConfirmingPin = false;
            // SelectAll is queued on the dispatcher so it runs after the current focus handling
            // completes.
            Pin.Dispatcher.InvokeAsync(() => Pin.SelectAll());
        }

        private void ConfirmPin_OnGotFocus(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.IsConfirmingPin = true;
            }

            ConfirmPin.Dispatcher.InvokeAsync(() => ConfirmPin.SelectAll());
        }

        private void CreatePinBtn_OnClick(object sender, RoutedEventArgs e)
        {
            // SubmitAsync is not awaited, so focus moves to ConfirmPin before the submission
            // finishes.
            ViewModel.SubmitAsync(Pin.Credentials, ConfirmPin.Credentials);
            ConfirmPin.Focus();
        }

        private void Pin_OnPinChanged(object sender, RoutedEventArgs e)
        {
            ViewModel.ClearErrors();
        }

        private void LoginProvisioningView_OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            this.ForwardLoginKeyboardEntry(e.OriginalSource as DependencyObject, e.Key, GetCurrentInputBox());
        }

        /// <summary>
        /// Pin is chosen by default when no view model is bound.
        /// </summary>
        private Infrastructure.Views.Controls.ResponderCredentialBox GetCurrentInputBox() => ViewModel?.IsConfirmingPin == true ? ConfirmPin : Pin;
    }
}
