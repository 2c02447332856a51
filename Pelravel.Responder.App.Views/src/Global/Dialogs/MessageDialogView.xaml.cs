/*
 * Code-behind for MessageDialogView that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Dialogs;

public partial class MessageDialogView : UserControl
{
    public MessageDialogView()
    {
        InitializeComponent();
    }
}
