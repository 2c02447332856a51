/*
 * Code-behind whose only work is loading the login updating view's markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
   public partial class LoginUpdatingView : UserControl
   {
      public LoginUpdatingView()
      {
         InitializeComponent();
      }
   }
}
