/*
 * Code-behind for the camera recording status bar item; the constructor only loads its XAML layout
 * and adds no behaviour.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Camera.StatusBarItems;

/// <summary>
/// Interaction logic for CameraRecordingStatusBarItemView.xaml
/// </summary>
public partial class CameraRecordingStatusBarItemView : UserControl
{
    public CameraRecordingStatusBarItemView()
    {
        InitializeComponent();
    }
}
