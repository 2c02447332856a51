/*
 * Code-behind for the assigned-incident notification dialog. Its constructor only loads the layout
 * defined in the matching XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Notification;

/// <summary>
/// Interaction logic for CadAssignedIncidentNotificationDialogView.xaml
/// </summary>
public partial class CadAssignedIncidentNotificationDialogView : UserControl
{
    public CadAssignedIncidentNotificationDialogView()
    {
        InitializeComponent();
    }
}
