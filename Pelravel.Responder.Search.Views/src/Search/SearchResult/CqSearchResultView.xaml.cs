namespace Pelravel.Responder.Search.Views.Search.SearchResult;

/// <summary>
/// Interaction logic for CqSearchResultView.xaml
/// </summary>
public partial class CqSearchResultView : System.Windows.Controls.UserControl {
    public CqSearchResultView() {
        this.InitializeComponent();
    }
}
