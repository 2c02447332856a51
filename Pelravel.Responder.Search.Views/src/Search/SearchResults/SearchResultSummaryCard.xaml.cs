namespace Pelravel.Responder.Search.Views.Search.SearchResults;

/// <summary>
/// Interaction logic for SearchResultSummaryCard.xaml
/// </summary>
public partial class SearchResultSummaryCard : System.Windows.Controls.UserControl {
    public SearchResultSummaryCard() {
        this.InitializeComponent();
    }
}
