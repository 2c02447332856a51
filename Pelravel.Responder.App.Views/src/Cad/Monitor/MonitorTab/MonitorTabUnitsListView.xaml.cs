/*
 * Loads the monitor tab's units list layout from markup only.
 */
namespace Pelravel.Responder.App.Views.Cad.Monitor.MonitorTab;

public partial class MonitorTabUnitsListView
{
    public MonitorTabUnitsListView()
    {
        InitializeComponent();
    }
}
