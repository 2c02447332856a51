/*
 * Only loads the XAML layout at construction; all content comes from the markup.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResult;

public partial class SearchResultView : UserControl
{
    public SearchResultView() => InitializeComponent();
}
