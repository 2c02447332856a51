/*
 * Code-behind that only loads the view's XAML layout through InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views.Dialogs
{
    public partial class FormInfoDialogView : UserControl
    {
        public FormInfoDialogView()
        {
            InitializeComponent();
        }
    }
}
