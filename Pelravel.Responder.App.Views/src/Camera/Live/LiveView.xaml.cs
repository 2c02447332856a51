/*
 * Code-behind for the live view; the constructor only builds it from XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Camera.Live;

/// <summary>
/// Interaction logic for LiveView.xaml
/// </summary>
public partial class LiveView : UserControl
{
    public LiveView()
    {
        InitializeComponent();
    }
}
