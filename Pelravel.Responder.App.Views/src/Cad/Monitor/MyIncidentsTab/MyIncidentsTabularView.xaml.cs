/*
 * Loads the tabular layout of the My Incidents tab from markup.
 */
namespace Pelravel.Responder.App.Views.Cad.Monitor.MyIncidentsTab;

public partial class MyIncidentsTabularView
{
    public MyIncidentsTabularView()
    {
        InitializeComponent();
    }
}
