/*
 * Code-behind limited to loading the control's XAML markup, with no state or event handling here.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResult;

public partial class SearchResultTextResponseView : UserControl
{
    public SearchResultTextResponseView() => InitializeComponent();
}
