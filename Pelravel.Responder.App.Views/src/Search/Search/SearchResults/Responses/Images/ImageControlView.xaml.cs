/*
 * Code-behind whose sole job is loading the control's XAML layout at construction.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults.Responses.Images;

public partial class ImageControlView : UserControl
{
    public ImageControlView() => InitializeComponent();
}
