/*
 * Code-behind for a user control whose constructor only loads the layout declared in its XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for ShortcutDialogView.xaml
    /// </summary>
    public partial class ShortcutDialogView : UserControl
    {
        public ShortcutDialogView()
        {
            InitializeComponent();
        }
    }
}
