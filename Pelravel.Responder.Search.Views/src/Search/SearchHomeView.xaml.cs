namespace Pelravel.Responder.Search.Views.Search;

/// <summary>
/// Interaction logic for SearchHomeView.xaml
/// </summary>
public partial class SearchHomeView : System.Windows.Controls.UserControl {
    public SearchHomeView() {
        this.InitializeComponent();
    }
}
