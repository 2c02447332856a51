/*
 * Code-behind for ToastNotificationListView that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Main;

public partial class ToastNotificationListView : UserControl
{
    public ToastNotificationListView()
    {
        InitializeComponent();
    }
}
