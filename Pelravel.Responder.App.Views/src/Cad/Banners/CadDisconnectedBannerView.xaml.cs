/*
 * Code-behind that only loads the banner's XAML-defined content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Banners;



public partial class CadDisconnectedBannerView : UserControl
{
    public CadDisconnectedBannerView()
    {
        InitializeComponent();
    }
}
