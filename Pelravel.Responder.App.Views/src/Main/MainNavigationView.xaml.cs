using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Main;

/// <summary>
/// Interaction logic for MainNavigationView.xaml
/// </summary>
public partial class MainNavigationView : UserControl
{
    public MainNavigationView()
    {
        InitializeComponent();
    }
}
