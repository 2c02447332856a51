/*
 * Code-behind for a XAML user control, holding no state or logic of its own.
 */
namespace Pelravel.Responder.Cad.Views.Banners
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for CadDisconnectedBannerView.xaml
    /// </summary>
    public partial class CadDisconnectedBannerView : UserControl
    {
        public CadDisconnectedBannerView()
        {
            // Loads the paired XAML, so without it the control renders empty.
            InitializeComponent();
        }
    }
}
