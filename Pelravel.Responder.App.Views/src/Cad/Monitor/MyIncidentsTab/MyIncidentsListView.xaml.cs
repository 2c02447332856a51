/*
 * Loads the list layout of the My Incidents tab from markup.
 */
namespace Pelravel.Responder.App.Views.Cad.Monitor.MyIncidentsTab;

public partial class MyIncidentsListView
{
    public MyIncidentsListView()
    {
        InitializeComponent();
    }
}
