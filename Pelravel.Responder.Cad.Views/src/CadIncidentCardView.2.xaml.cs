using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadIncidentCardView.xaml
/// </summary>
public partial class CadIncidentCardView : UserControl
{
    public CadIncidentCardView() => InitializeComponent();
}
