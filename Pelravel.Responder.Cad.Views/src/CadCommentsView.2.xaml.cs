using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadCommentsView.xaml
/// </summary>
public partial class CadCommentsView : UserControl
{
    public CadCommentsView() => InitializeComponent();
}
