using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views;

/// <summary>
/// Audio player dialog for comparing original and modified audio recordings.
/// </summary>
public partial class AudioPlayerDialogView : UserControl
{
    /// <summary>
    /// Initializes a new instance of <see cref="AudioPlayerDialogView"/>.
    /// </summary>
    public AudioPlayerDialogView()
    {
        InitializeComponent();
    }
}
