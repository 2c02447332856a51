/*
 * Keeps keyboard focus on the Pin box of the offline entry view when the view loads, after the
 * unlock button is clicked, and whenever Pin becomes enabled again.
 */
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
   public partial class LoginOfflineView : UserControl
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

      private void Pin_OnIsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
      {
         // IsEnabledChanged fires on both transitions; focus is requested only on enabling.
         if (Pin.IsEnabled)
         {
            Pin.Focus();
         }
      }
   }
}
