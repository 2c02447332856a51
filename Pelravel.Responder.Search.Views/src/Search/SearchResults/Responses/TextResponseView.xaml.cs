namespace Pelravel.Responder.Search.Views.Search.SearchResults.Responses;

/// <summary>
/// Interaction logic for TextResponseView.xaml
/// </summary>
public partial class TextResponseView : System.Windows.Controls.UserControl {
    public TextResponseView() {
        this.InitializeComponent();
    }
}
