/*
 * Status bar item built around one button. It reports the narrowest width it can take, so a
 * shrinking status bar can size it. A hidden button reports zero.
 */
using Pelravel.Responder.Infrastructure.Views.Controls;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.StatusBar;

/// <summary>
/// Interaction logic for CadIncidentAddressStatusBarView.xaml
/// </summary>
public partial class CadIncidentAddressStatusBarView : UserControl, ICalculateMinWidth
{
    public CadIncidentAddressStatusBarView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Adds the button's side margins to its MinWidth. For example, MinWidth 80 with margins of 4
    /// and 4 gives 88.
    /// </summary>
    public double CalculateMinWidth()
    {
        if (!Button.IsVisible)
        {
            return 0;
        }

        return Button.MinWidth + Button.Margin.Left +
               Button.Margin.Right;
    }
}
