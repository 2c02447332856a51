using System.Windows.Controls;

namespace Pelravel.Responder.Core.DataModel.Views.Views;

/// <summary>
/// Interaction logic for AddressFieldSearchView.xaml
/// </summary>
public partial class AddressFieldSearchView : UserControl
{
    public AddressFieldSearchView()
    {
        this.InitializeComponent();
    }
}
