/*
 * Code-behind for ShortcutDialogView that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Dialogs;

public partial class ShortcutDialogView : UserControl
{
    public ShortcutDialogView()
    {
        InitializeComponent();
    }
}
