/*
 * Code-behind for the PIN reset dialog that puts keyboard focus on the CurrentPin box when the
 * dialog loads and again after an unlock period expires.
 */
using System.Windows;
using Pelravel.Responder.Core.Login.ViewModels.ResetPin;

namespace Pelravel.Responder.Core.Login.Views.ResetPin
{
    public partial class ResetPinDialogView
    {
        public ResetPinDialogView()
        {
            InitializeComponent();
        }

        private void Pin_OnUnlockExpired(object sender, RoutedEventArgs e)
        {
            // Nothing happens unless the DataContext is a ResetPinDialogViewModel, so focus stays
            // where it is when no such view model is bound.
            if (DataContext is ResetPinDialogViewModel viewModel)
            {
                viewModel.UnlockElements();
                CurrentPin.Focus();
            }
        }

        private void ResetPinDialog_OnLoaded(object sender, RoutedEventArgs e)
        {
            CurrentPin.Focus();
        }
    }
}
