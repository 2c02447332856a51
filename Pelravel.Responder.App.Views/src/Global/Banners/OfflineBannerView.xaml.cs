/*
 * Code-behind for the offline banner; the constructor just builds the control from XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Banners;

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
