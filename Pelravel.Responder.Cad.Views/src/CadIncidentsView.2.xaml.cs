using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadIncidentsView.xaml
/// </summary>
public partial class CadIncidentsView : UserControl
{
    public CadIncidentsView() => InitializeComponent();
}
