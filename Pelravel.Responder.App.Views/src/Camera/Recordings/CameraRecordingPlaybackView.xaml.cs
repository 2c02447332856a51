/*
 * Code-behind for the recording playback view; the constructor only builds the control from its
 * XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Camera.Recordings;

/// <summary>
/// Interaction logic for CameraRecordingPlaybackView.xaml
/// </summary>
public partial class CameraRecordingPlaybackView : UserControl
{
    public CameraRecordingPlaybackView()
    {
        InitializeComponent();
    }
}
