/*
 * Code-behind for a control whose markup holds one StickyHeaderList named List, loaded by
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Monitor;

/// <summary>
/// Interaction logic for IncidentsAndUnitsSearchTabView.xaml
/// </summary>
public partial class IncidentsAndUnitsSearchTabView : UserControl
{
    public IncidentsAndUnitsSearchTabView()
    {
        InitializeComponent();
    }
}
