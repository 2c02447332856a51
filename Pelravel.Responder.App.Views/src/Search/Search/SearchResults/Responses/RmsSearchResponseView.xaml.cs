/*
 * Only calls InitializeComponent to load the control's XAML markup; no other code runs here.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults.Responses;

public partial class RmsSearchResponseView : UserControl
{
    public RmsSearchResponseView() => InitializeComponent();
}
