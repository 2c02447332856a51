/*
 * Reports its minimum width by delegating to the contained status bar panel, which sums its
 * children's minimum widths.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.Cad.Views.StatusBar;

public partial class CadSessionStatusBarView : UserControl, ICalculateMinWidth
{
    public CadSessionStatusBarView()
    {
        InitializeComponent();
    }

    public double CalculateMinWidth()
    {
        return Panel.CalculateMinWidth();
    }
}
