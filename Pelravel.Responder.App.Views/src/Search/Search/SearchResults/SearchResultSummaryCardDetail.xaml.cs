/*
 * Construction loads the XAML markup for this detail control; the class adds no behavior beyond
 * that.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults;

public partial class SearchResultSummaryCardDetail : UserControl
{
    public SearchResultSummaryCardDetail() => InitializeComponent();
}
