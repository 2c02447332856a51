/*
 * Code-behind for the unit card control. Its constructor only loads the layout defined in the
 * matching XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Units;

/// <summary>
/// Interaction logic for CadUnitCardView.xaml
/// </summary>
public partial class CadUnitCardView : UserControl
{
    public CadUnitCardView()
    {
        InitializeComponent();
    }
}
