/*
 * Code-behind for the summary tab; InitializeComponent builds the grid holding the incident
 * preview beside the comments paper.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Pelravel.Responder.App.Views.Cad.Incidents.Tabs;

public partial class CadIncidentSummaryView : UserControl
{
    public CadIncidentSummaryView()
    {
        InitializeComponent();
    }
}
