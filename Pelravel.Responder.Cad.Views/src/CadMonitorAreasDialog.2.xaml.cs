using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadMonitorAreasDialog.xaml
/// </summary>
public partial class CadMonitorAreasDialog : UserControl
{
    public CadMonitorAreasDialog() => InitializeComponent();
}
