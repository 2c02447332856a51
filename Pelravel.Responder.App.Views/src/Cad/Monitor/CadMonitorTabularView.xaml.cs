/*
 * Loads the tabular monitor layout from markup, with no added logic.
 */
namespace Pelravel.Responder.App.Views.Cad.Monitor;

public partial class CadMonitorTabularView
{
    public CadMonitorTabularView()
    {
        InitializeComponent();
    }
}
