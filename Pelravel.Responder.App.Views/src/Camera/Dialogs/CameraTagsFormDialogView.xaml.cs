/*
 * Code-behind for the camera tags form dialog; the constructor only loads the XAML layout and adds
 * no behaviour of its own.
 */
using System.Windows.Automation;
using System.Windows.Controls;
using Pelravel.Responder.Infrastructure.Views.Controls;

namespace Pelravel.Responder.App.Views.Camera.Dialogs;

/// <summary>
/// Interaction logic for CameraTagsFormDialogView.xaml
/// </summary>
public partial class CameraTagsFormDialogView : UserControl
{
    public CameraTagsFormDialogView()
    {
        InitializeComponent();
    }
}
