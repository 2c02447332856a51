/*
 * Code-behind for the offline PIN entry screen that returns keyboard focus to the Pin box on load,
 * after the unlock button is clicked, and when an unlock period expires.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Core.Login.ViewModels.Login;

namespace Pelravel.Responder.Core.Login.Views.Login
{
    public partial class LoginOfflineView
    {
        public LoginOfflineView()
        {
            InitializeComponent();
        }

        private void PinEntryView_OnLoaded(object sender, RoutedEventArgs e)
        {
            Pin.Focus();
        }

        private void UnlockBtn_OnClick(object sender, RoutedEventArgs e)
        {
            Pin.Focus();
        }

        private void Pin_OnUnlockExpired(object sender, RoutedEventArgs e)
        {
            // An expiry is ignored while Pin is disabled or while no LoginOfflineViewModel is
            // bound.
            if (Pin.IsEnabled && DataContext is LoginOfflineViewModel viewModel)
            {
                viewModel.UnlockElements();
                Pin.Focus();
            }
        }
    }
}
