using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadIncidentDetailsView.xaml
/// </summary>
public partial class CadIncidentDetailsView : UserControl
{
    public CadIncidentDetailsView() => InitializeComponent();
}
