using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Dialogs.About
{
    /// <summary>
    /// Interaction logic for UpdateView.xaml
    /// </summary>
    public partial class UpdateView : UserControl
    {
        public UpdateView()
        {
            InitializeComponent();
        }
    }
}
