/*
 * Code-behind whose only work is loading the root login view's markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
   public partial class LoginRootView : UserControl 
   {
      public LoginRootView()
      {
          InitializeComponent();
      }
   }
}
