using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Incidents;

/// <summary>
/// Interaction logic for CadIncidentDetailsDialogView.xaml
/// </summary>
public partial class CadIncidentDetailsDialogView : UserControl
{
    public CadIncidentDetailsDialogView() => InitializeComponent();
}
