using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Dialogs.About
{
    /// <summary>
    /// Interaction logic for AboutDialog.xaml
    /// </summary>
    public partial class AboutDialog : UserControl
    {
        public AboutDialog()
        {
            InitializeComponent();
        }
    }

}
