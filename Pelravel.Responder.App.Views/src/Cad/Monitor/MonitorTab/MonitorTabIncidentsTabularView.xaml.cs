/*
 * Loads the monitor tab's incidents table layout from markup, with no code-behind logic.
 */
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.App.Views.Cad.Monitor.MonitorTab;

public partial class MonitorTabIncidentsTabularView
{
    public MonitorTabIncidentsTabularView()
    {
        InitializeComponent();
    }
}
