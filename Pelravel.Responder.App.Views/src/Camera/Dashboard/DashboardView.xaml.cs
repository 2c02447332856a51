/*
 * Code-behind for the camera dashboard; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Camera.Dashboard;

/// <summary>
/// Interaction logic for DashboardView.xaml
/// </summary>
public partial class DashboardView : UserControl
{
    public DashboardView()
    {
        InitializeComponent();
    }
}
