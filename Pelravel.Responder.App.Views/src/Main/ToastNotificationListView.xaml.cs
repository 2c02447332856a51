/*
 * Code-behind for a user control; its constructor only builds the content defined in XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Main
{
    /// <summary>
    /// Interaction logic for ToastNotificationListView.xaml
    /// </summary>
    public partial class ToastNotificationListView : UserControl
    {
        public ToastNotificationListView()
        {
            InitializeComponent();
        }
    }
}
