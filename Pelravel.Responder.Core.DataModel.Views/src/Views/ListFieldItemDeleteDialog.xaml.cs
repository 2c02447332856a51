using System.Windows.Controls;

namespace Pelravel.Responder.Core.DataModel.Views.Views;
/// <summary>
/// Interaction logic for ListFieldItemDeleteDialog.xaml
/// </summary>
public partial class ListFieldItemDeleteDialog : UserControl
{
    public ListFieldItemDeleteDialog()
    {
        this.InitializeComponent();
    }
}
