/*
 * Code-behind for the unit detail monitor view. Its constructor only loads the layout from the
 * matching XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Units;

/// <summary>
/// Interaction logic for CadUnitDetailMonitorView.xaml
/// </summary>
public partial class CadUnitDetailMonitorView : UserControl
{
    public CadUnitDetailMonitorView()
    {
        InitializeComponent();
    }
}
