/*
 * Code-behind for a status bar user control whose constructor does nothing but load the content
 * declared in its XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.StatusBarItems
{
    /// <summary>
    /// Interaction logic for ConnectionStatusBarItemView.xaml
    /// </summary>
    public partial class ConnectionStatusBarItemView : UserControl
    {
        public ConnectionStatusBarItemView()
        {
            InitializeComponent();
        }
    }
}
