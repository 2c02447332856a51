/*
 * Code-behind for the sign-out aware view. Its constructor only loads the layout from the matching
 * XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.SignOut;

/// <summary>
/// Interaction logic for CadSignOutAwareView.xaml
/// </summary>
public partial class CadSignOutAwareView : UserControl
{
    public CadSignOutAwareView()
    {
        InitializeComponent();
    }
}
