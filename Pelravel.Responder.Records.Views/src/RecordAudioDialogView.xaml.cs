using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views;

/// <summary>
/// Dialog for recording new audio.
/// </summary>
public partial class RecordAudioDialogView : UserControl
{
    /// <summary>
    /// Initializes a new instance of <see cref="RecordAudioDialogView"/>.
    /// </summary>
    public RecordAudioDialogView()
    {
        InitializeComponent();
    }
}
