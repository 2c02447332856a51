using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views;

/// <summary>
/// Dialog for capturing audio.
/// </summary>
public partial class AudioDialogView : UserControl
{
    /// <summary>
    /// Initializes a new instance of <see cref="AudioDialogView"/>.
    /// </summary>
    public AudioDialogView()
    {
        InitializeComponent();
    }
}
