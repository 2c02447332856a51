/*
 * Code-behind for the dispatch view; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad;

/// <summary>
/// Interaction logic for CadView.xaml
/// </summary>
public partial class CadView : UserControl
{
    public CadView()
    {
        InitializeComponent();
    }
}
