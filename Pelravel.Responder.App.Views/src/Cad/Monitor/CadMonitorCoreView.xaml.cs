/*
 * Loads the core monitor markup; the map view takes its MapControl from here.
 */
namespace Pelravel.Responder.App.Views.Cad.Monitor;

/// <summary>
/// Interaction logic for CadMonitorCoreView.xaml
/// </summary>
public partial class CadMonitorCoreView
{
    public CadMonitorCoreView()
    {
        InitializeComponent();
    }
}
