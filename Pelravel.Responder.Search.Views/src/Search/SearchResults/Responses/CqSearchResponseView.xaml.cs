namespace Pelravel.Responder.Search.Views.Search.SearchResults.Responses;

/// <summary>
/// Interaction logic for CqSearchResponseView.xaml
/// </summary>
public partial class CqSearchResponseView : System.Windows.Controls.UserControl {
    public CqSearchResponseView() {
        this.InitializeComponent();
    }
}
