using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views;

/// <summary>
/// Interaction logic for AddressFlyoutView.xaml
/// </summary>
public partial class AddressFlyoutView : UserControl
{
    public AddressFlyoutView() => InitializeComponent();
}
