using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Dialogs;

/// <summary>
/// Interaction logic for MessageDialogView.xaml
/// </summary>
public partial class MessageDialogView : UserControl
{
    public MessageDialogView()
    {
        InitializeComponent();
    }

}
