using System.Windows.Controls;

namespace Pelravel.Responder.Core.DataModel.Views.Views;

/// <summary>
/// Interaction logic for AddressFieldDialog.xaml
/// </summary>
public partial class AddressFieldDialog : UserControl
{
    public AddressFieldDialog()
    {
        this.InitializeComponent();
    }
}
