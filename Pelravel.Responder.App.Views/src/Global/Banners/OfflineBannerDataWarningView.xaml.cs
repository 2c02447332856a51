/*
 * Code-behind for the offline data-warning banner; the constructor only loads its XAML layout and
 * adds no logic.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Banners;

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
