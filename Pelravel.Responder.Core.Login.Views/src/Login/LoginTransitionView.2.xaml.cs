/*
 * Code-behind whose only work is loading the login transition view's markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
   public partial class LoginTransitionView : UserControl
   {
      public LoginTransitionView()
      {
         InitializeComponent();
      }
   }
}
