using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadIncidentMapView.xaml
/// </summary>
public partial class CadIncidentMapView : UserControl
{
    public CadIncidentMapView() => InitializeComponent();
}
