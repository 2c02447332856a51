/*
 * Code-behind for the book-on view. Its constructor only loads the layout defined in the matching
 * XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Session;

/// <summary>
/// Interaction logic for CadBookOnView.xaml
/// </summary>
public partial class CadBookOnView : UserControl
{
    public CadBookOnView()
    {
        InitializeComponent();
    }
}
