/*
 * Only loads its XAML in the constructor, and this class holds no other state or logic.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records.Dialogs
{
    public partial class FormInfoDialogView : UserControl
    {
        public FormInfoDialogView()
        {
            InitializeComponent();
        }
    }
}
