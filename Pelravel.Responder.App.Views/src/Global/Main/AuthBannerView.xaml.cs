/*
 * Code-behind for AuthBannerView that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Main;

public partial class AuthBannerView : UserControl
{
    public AuthBannerView()
    {
        InitializeComponent();
    }
}
