using System.Windows.Controls;

namespace Pelravel.Responder.Core.DataModel.Views.Views;
/// <summary>
/// Interaction logic for AddressFieldManualView.xaml
/// </summary>
public partial class AddressFieldManualView : UserControl
{
    public AddressFieldManualView()
    {
        this.InitializeComponent();
    }
}
