using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadIncidentAddressView.xaml
/// </summary>
public partial class CadIncidentAddressView : UserControl
{
    public CadIncidentAddressView() => InitializeComponent();
}
