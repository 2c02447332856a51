/*
 * Loads the monitor tab's list layout from markup only, nothing more.
 */
namespace Pelravel.Responder.App.Views.Cad.Monitor.MonitorTab;

public partial class MonitorTabListView
{
    public MonitorTabListView()
    {
        InitializeComponent();
    }
}
