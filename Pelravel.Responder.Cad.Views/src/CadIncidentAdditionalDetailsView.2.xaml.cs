using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadIncidentAdditionalDetailsView.xaml
/// </summary>
public partial class CadIncidentAdditionalDetailsView : UserControl
{
    public CadIncidentAdditionalDetailsView() => InitializeComponent();
}
