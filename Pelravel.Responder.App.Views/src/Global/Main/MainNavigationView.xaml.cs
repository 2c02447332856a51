/*
 * Code-behind for MainNavigationView that only loads its XAML content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Main;

public partial class MainNavigationView : UserControl
{
    public MainNavigationView()
    {
        InitializeComponent();
    }
}
