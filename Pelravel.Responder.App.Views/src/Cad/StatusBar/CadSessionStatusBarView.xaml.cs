/*
 * Status bar view that answers the minimum-width query by passing it on to its Panel element. The
 * nested minimums are added up from the children of that panel.
 */
using Pelravel.Responder.Infrastructure.Views.Controls;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.StatusBar;

/// <summary>
/// Interaction logic for CadSessionStatusBarView.xaml
/// </summary>
public partial class CadSessionStatusBarView : UserControl, ICalculateMinWidth
{
    public CadSessionStatusBarView()
    {
        InitializeComponent();
    }

    public double CalculateMinWidth()
    {
        // MinWidth could come from a panel > button > Content
        // We need to have nested MinWidth calculated from the ground up.
        return Panel.CalculateMinWidth();
    }
}
