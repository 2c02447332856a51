/*
 * Code-behind for WindowTitleView that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Main;

public partial class WindowTitleView : UserControl
{
    public WindowTitleView()
    {
        InitializeComponent();
    }
}
