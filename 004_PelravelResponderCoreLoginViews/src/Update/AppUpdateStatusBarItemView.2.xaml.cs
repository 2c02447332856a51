using System.Windows.Controls;

namespace Pelravel.Responder.Core.Login.Views.Update
{
   public partial class AppUpdateStatusBarItemView : UserControl
   {
      public AppUpdateStatusBarItemView()
      { 
         InitializeComponent();
      }
   }
}
