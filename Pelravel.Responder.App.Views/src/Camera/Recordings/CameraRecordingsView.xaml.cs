/*
 * Code-behind for the recordings list view; the constructor only loads the XAML layout.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Camera.Recordings;

/// <summary>
/// Interaction logic for CameraRecordingsView.xaml
/// </summary>
public partial class CameraRecordingsView : UserControl
{
    public CameraRecordingsView()
    {
        InitializeComponent();
    }
}
