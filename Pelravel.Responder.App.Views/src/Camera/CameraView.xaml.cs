/*
 * Code-behind for the camera view; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Camera;

/// <summary>
/// Interaction logic for CameraView.xaml
/// </summary>
public partial class CameraView : UserControl
{
    public CameraView()
    {
        InitializeComponent();
    }
}
