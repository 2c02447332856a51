using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for CadUnitCardView.xaml
/// </summary>
public partial class CadUnitCardView : UserControl
{
    public CadUnitCardView() => InitializeComponent();
}
