/*
 * Loads the monitor tab's tabular layout from markup only, nothing more.
 */
namespace Pelravel.Responder.App.Views.Cad.Monitor.MonitorTab;

public partial class MonitorTabTabularView
{
    public MonitorTabTabularView()
    {
        InitializeComponent();
    }
}
