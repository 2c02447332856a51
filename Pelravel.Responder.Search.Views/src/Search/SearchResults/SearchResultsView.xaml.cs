namespace Pelravel.Responder.Search.Views.Search.SearchResults;

/// <summary>
/// Interaction logic for SearchResultsView.xaml
/// </summary>
public partial class SearchResultsView : System.Windows.Controls.UserControl {
    public SearchResultsView() {
        this.InitializeComponent();
    }
}
