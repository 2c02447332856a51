/*
 * Code-behind for a filter control with empty markup; the constructor only runs
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views.MonitorFilter;

/// <summary>
/// Interaction logic for CadMonitorFilterView.xaml
/// </summary>
public partial class CadMonitorFilterView : UserControl
{
    public CadMonitorFilterView()
    {
        InitializeComponent();
    }
}
