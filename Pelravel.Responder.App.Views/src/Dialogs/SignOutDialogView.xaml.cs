using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Dialogs
{
    /// <summary>
    /// Interaction logic for SignOutDialogView.xaml
    /// </summary>
    public partial class SignOutDialogView : UserControl
    {
        public SignOutDialogView()
        {
            InitializeComponent();
        }
    }
}
