/*
 * Loads the monitor tab's incidents list layout from markup only.
 */
namespace Pelravel.Responder.App.Views.Cad.Monitor.MonitorTab;

public partial class MonitorTabIncidentsListView
{
    public MonitorTabIncidentsListView()
    {
        InitializeComponent();
    }
}
