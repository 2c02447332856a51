/*
 * Code-behind for PIN creation that links the Pin and ConfirmPin boxes to the
 * LoginProvisioningViewModel in DataContext. Focus entering a box sets IsConfirmingPin, which then
 * decides where forwarded keystrokes go.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pelravel.Responder.Core.Login.Views.Helper;
using Pelravel.Responder.Core.Login.ViewModels.Login;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
   public partial class LoginProvisioningView : UserControl
   {
      /// <summary>
      /// Null when DataContext is not a LoginProvisioningViewModel.
      /// </summary>
      public LoginProvisioningViewModel ViewModel => DataContext as LoginProvisioningViewModel;

      public LoginProvisioningView()
      {
         InitializeComponent();
      }

      private void PinCreationView_OnLoaded(object sender, RoutedEventArgs e)
      {
         Pin.Focus();
      }

      private void Pin_OnPreviewLostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
      {
         var focusOutput = ViewModel.ValidatePin(Pin.Credentials);
         if (!focusOutput)
         {
            // Handling the preview event cancels the focus move, so focus stays in Pin until
            // ValidatePin accepts it.
            e.Handled = true;
         }
      }

      private void Pin_OnGotFocus(object sender, RoutedEventArgs e)
      {
         ViewModel.IsConfirmingPin = false;
         // Queued on the dispatcher so the selection runs after this focus handler returns.
         Pin.Dispatcher.InvokeAsync(
            () => { Pin.SelectAll(); });
      }

      private void ConfirmPin_OnGotFocus(object sender, RoutedEventArgs e)
      {
         var viewModel = ViewModel;
         if (viewModel != null)
         {
            viewModel.IsConfirmingPin = true;
         }
         ConfirmPin.Dispatcher.InvokeAsync(
            () => { ConfirmPin.SelectAll(); });
      }

      private void CreatePinBtn_OnClick(object sender, RoutedEventArgs e)
      {
         ViewModel.SubmitAsync(Pin.Credentials, ConfirmPin.Credentials);
         // Submit receives both values before focus moves to ConfirmPin.
         ConfirmPin.Focus();
      }

      private void Pin_OnTextChanged(object sender, TextChangedEventArgs e)
      {
         ViewModel.ClearErrors();
      }

      private void LoginProvisioningView_OnPreviewKeyDown(object sender, KeyEventArgs e)
      {
         this.ForwardLoginKeyboardEntry(e.OriginalSource as DependencyObject, e.Key, this.GetCurrentInputBox());
      }

      private ResponderCredentialBox GetCurrentInputBox()
      {
         // With IsConfirmingPin true, keys go to ConfirmPin; if it is false or there is no view
         // model, they go to Pin.
         return ViewModel?.IsConfirmingPin == true ? ConfirmPin : Pin;
      }
   }
}
