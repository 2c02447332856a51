namespace Pelravel.Responder.Search.Views.Search.SearchInput;

/// <summary>
/// Interaction logic for SearchQueryView.xaml
/// </summary>
public partial class SearchQueryView : System.Windows.Controls.UserControl {
    public SearchQueryView() {
        this.InitializeComponent();
    }
}
