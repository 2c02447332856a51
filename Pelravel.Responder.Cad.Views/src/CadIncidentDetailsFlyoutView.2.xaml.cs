using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadIncidentDetailsFlyoutView.xaml
/// </summary>
public partial class CadIncidentDetailsFlyoutView : UserControl
{
    public CadIncidentDetailsFlyoutView() => InitializeComponent();
}
