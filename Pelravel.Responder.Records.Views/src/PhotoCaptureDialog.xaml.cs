using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views;

/// <summary>
/// Photo capture dialog.
/// </summary>
public partial class PhotoCaptureDialog : UserControl
{
    public PhotoCaptureDialog()
    {
        InitializeComponent();
    }
}
