/*
 * Code-behind for the camera connection view; the constructor only builds the control from its
 * XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Camera.Connection;

/// <summary>
/// Interaction logic for CameraConnectionView.xaml
/// </summary>
public partial class CameraConnectionView : UserControl
{
    public CameraConnectionView()
    {
        InitializeComponent();
    }
}
