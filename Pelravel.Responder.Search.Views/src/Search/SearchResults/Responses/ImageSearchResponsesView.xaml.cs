namespace Pelravel.Responder.Search.Views.Search.SearchResults.Responses;

/// <summary>
/// Interaction logic for ImageSearchResponsesView.xaml
/// </summary>
public partial class ImageSearchResponsesView : System.Windows.Controls.UserControl {
    public ImageSearchResponsesView() {
        this.InitializeComponent();
    }
}
