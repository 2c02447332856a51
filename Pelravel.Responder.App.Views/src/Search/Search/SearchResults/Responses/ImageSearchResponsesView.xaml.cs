/*
 * Code-behind that only loads the control's XAML layout when constructed, adding no fields or
 * handlers.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults.Responses;

public partial class ImageSearchResponsesView : UserControl
{
    public ImageSearchResponsesView() => InitializeComponent();
}
