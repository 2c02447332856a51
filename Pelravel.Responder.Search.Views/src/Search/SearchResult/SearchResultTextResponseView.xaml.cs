namespace Pelravel.Responder.Search.Views.Search.SearchResult;

/// <summary>
/// Interaction logic for SearchResultTextResponseView.xaml
/// </summary>
public partial class SearchResultTextResponseView : System.Windows.Controls.UserControl {
    public SearchResultTextResponseView() {
        this.InitializeComponent();
    }
}
