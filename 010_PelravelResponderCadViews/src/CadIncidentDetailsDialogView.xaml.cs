using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadIncidentDetailsDialogView.xaml
/// </summary>
public partial class CadIncidentDetailsDialogView : UserControl
{
    public CadIncidentDetailsDialogView() => InitializeComponent();
}
