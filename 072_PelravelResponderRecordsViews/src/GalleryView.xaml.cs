using System.Windows.Controls;

namespace Pelravel.Responder.Records.Views;

/// <summary>
/// Gallery view for browsing photos within a record.
/// </summary>
public partial class GalleryView : UserControl
{
    /// <summary>
    /// Initializes a new instance of <see cref="GalleryView"/>.
    /// </summary>
    public GalleryView()
    {
        InitializeComponent();
    }
}
