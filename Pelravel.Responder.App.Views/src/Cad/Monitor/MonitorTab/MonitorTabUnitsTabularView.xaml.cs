/*
 * Loads the monitor tab's units table layout from markup only.
 */
namespace Pelravel.Responder.App.Views.Cad.Monitor.MonitorTab;

public partial class MonitorTabUnitsTabularView
{
    public MonitorTabUnitsTabularView()
    {
        InitializeComponent();
    }
}
