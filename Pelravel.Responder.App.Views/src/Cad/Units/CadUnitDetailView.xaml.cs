/*
 * Code-behind for the unit detail view. Its constructor only loads the layout defined in the
 * matching XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Units;

/// <summary>
/// Interaction logic for CadUnitDetailView.xaml
/// </summary>
public partial class CadUnitDetailView : UserControl
{
    public CadUnitDetailView()
    {
        InitializeComponent();
    }
}
