/*
 * Code-behind for a user control whose only work is loading its XAML-defined content at
 * construction.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadAssignedIncidentNotificationDialogView.xaml
/// </summary>
public partial class CadAssignedIncidentNotificationDialogView : UserControl
{
    public CadAssignedIncidentNotificationDialogView() => InitializeComponent();
}
