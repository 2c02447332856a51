namespace Pelravel.Responder.Search.Views.Search.SearchResult;

/// <summary>
/// Interaction logic for SearchResultView.xaml
/// </summary>
public partial class SearchResultView : System.Windows.Controls.UserControl {
    public SearchResultView() {
        this.InitializeComponent();
    }
}
