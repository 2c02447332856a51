/*
 * Code-behind whose only work is loading the markup for resuming an expired session.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Login
{
   public partial class LoginResumeExpiredSessionView : UserControl
   {
      public LoginResumeExpiredSessionView()
      {
         InitializeComponent();
      }
   }
}
