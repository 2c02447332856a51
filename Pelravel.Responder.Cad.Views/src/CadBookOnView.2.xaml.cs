using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadBookOnView.xaml
/// </summary>
public partial class CadBookOnView : UserControl
{
    public CadBookOnView() => InitializeComponent();
}
