using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Main
{
    /// <summary>
    /// Interaction logic for AuthBannerView.xaml
    /// </summary>
    public partial class AuthBannerView : UserControl
    {
        public AuthBannerView()
        {
            InitializeComponent();
        }
    }
}
