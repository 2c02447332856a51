/*
 * Code-behind for a single recording view; the constructor only loads its XAML layout.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Camera.Recordings;

/// <summary>
/// Interaction logic for CameraRecordingView.xaml
/// </summary>
public partial class CameraRecordingView : UserControl
{
    public CameraRecordingView()
    {
        InitializeComponent();
    }
}
