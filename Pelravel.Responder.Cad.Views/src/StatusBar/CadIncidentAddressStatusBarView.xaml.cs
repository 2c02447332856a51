/*
 * Reports the least width this status bar view needs: zero while its button is hidden, otherwise
 * the button's minimum width plus its left and right margins.
 */
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.Cad.Views.StatusBar;

public partial class CadIncidentAddressStatusBarView : UserControl, ICalculateMinWidth
{
    public CadIncidentAddressStatusBarView()
    {
        InitializeComponent();
    }

    public double CalculateMinWidth()
    {
        if (!Button.IsVisible)
        {
            return 0.0;
        }

        return Button.MinWidth + Button.Margin.Left + Button.Margin.Right;
    }
}
