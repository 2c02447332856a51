using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Dialogs.About;

/// <summary>
/// Interaction logic for MoreDetailsView.xaml
/// </summary>
public partial class MoreDetailsView : UserControl
{
    public MoreDetailsView()
    {
        InitializeComponent();
    }
}
