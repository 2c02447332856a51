using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records;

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
