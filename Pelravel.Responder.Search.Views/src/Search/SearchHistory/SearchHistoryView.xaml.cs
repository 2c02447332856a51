namespace Pelravel.Responder.Search.Views.Search.SearchHistory;

/// <summary>
/// Interaction logic for SearchHistoryView.xaml
/// </summary>
public partial class SearchHistoryView : System.Windows.Controls.UserControl {
    public SearchHistoryView() {
        this.InitializeComponent();
    }
}
