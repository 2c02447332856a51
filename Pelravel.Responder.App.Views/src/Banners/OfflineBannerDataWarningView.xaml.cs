/*
 * Code-behind for a user control that does nothing beyond loading its XAML-defined content in the
 * constructor.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Banners
{
    /// <summary>
    /// Interaction logic for OfflineBannerDataWarningView.xaml
    /// </summary>
    public partial class OfflineBannerDataWarningView : UserControl
    {
        public OfflineBannerDataWarningView()
        {
            InitializeComponent();
        }
    }
}
