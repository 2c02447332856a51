using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Banners
{
    /// <summary>
    /// Interaction logic for OfflineBannerView.xaml
    /// </summary>
    public partial class OfflineBannerView : UserControl
    {
        public OfflineBannerView()
        {
            InitializeComponent();
        }
    }
}
