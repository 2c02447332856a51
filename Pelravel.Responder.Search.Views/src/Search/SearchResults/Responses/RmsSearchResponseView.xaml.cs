namespace Pelravel.Responder.Search.Views.Search.SearchResults.Responses;

/// <summary>
/// Interaction logic for RmsSearchResponseView.xaml
/// </summary>
public partial class RmsSearchResponseView : System.Windows.Controls.UserControl {
    public RmsSearchResponseView() {
        this.InitializeComponent();
    }
}
