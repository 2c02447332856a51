using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadEditIncidentFormDialogView.xaml
/// </summary>
public partial class CadEditIncidentFormDialogView : UserControl
{
    public CadEditIncidentFormDialogView() => InitializeComponent();
}
