/*
 * Code-behind that only calls InitializeComponent, loading the card's XAML markup when
 * constructed.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults;

public partial class SearchResultSummaryCard : UserControl
{
    public SearchResultSummaryCard() => InitializeComponent();
}
