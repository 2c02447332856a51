namespace Pelravel.Responder.Search.Views.Search;

/// <summary>
/// Interaction logic for SearchMainView.xaml
/// </summary>
public partial class SearchMainView : System.Windows.Controls.UserControl {
    public SearchMainView() {
        this.InitializeComponent();
    }
}
