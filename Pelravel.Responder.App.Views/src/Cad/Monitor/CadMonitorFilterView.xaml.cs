/*
 * Loads the monitor filter markup; the constructor adds no behaviour of its own.
 */

namespace Pelravel.Responder.App.Views.Cad.Monitor;

public partial class CadMonitorFilterView
{
    public CadMonitorFilterView()
    {
        InitializeComponent();
    }
}
