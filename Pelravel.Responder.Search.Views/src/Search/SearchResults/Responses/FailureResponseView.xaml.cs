namespace Pelravel.Responder.Search.Views.Search.SearchResults.Responses;

/// <summary>
/// Interaction logic for FailureResponseView.xaml
/// </summary>
public partial class FailureResponseView : System.Windows.Controls.UserControl {
    public FailureResponseView() {
        this.InitializeComponent();
    }
}
