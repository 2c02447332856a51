/*
 * Only calls InitializeComponent to load this control's XAML markup; no further code runs here.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults.Responses.Images;

public partial class ImageViewerHelperView : UserControl
{
    public ImageViewerHelperView() => InitializeComponent();
}
