/*
 * Code-behind for a status bar user control that only loads its XAML-defined content.
 */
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
