using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadSignOutAwareView.xaml
/// </summary>
public partial class CadSignOutAwareView : UserControl
{
    public CadSignOutAwareView() => InitializeComponent();
}
