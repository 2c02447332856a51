/*
 * Code-behind whose only work is loading the online login view's markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
   public partial class LoginOnlineView : UserControl
   {
      public LoginOnlineView()
      {
         InitializeComponent();
      }
   }
}
