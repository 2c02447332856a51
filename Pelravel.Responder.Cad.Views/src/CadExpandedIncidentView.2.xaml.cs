using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadExpandedIncidentView.xaml
/// </summary>
public partial class CadExpandedIncidentView : UserControl
{
    public CadExpandedIncidentView() => InitializeComponent();
}
