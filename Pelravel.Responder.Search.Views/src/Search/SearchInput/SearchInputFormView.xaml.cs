namespace Pelravel.Responder.Search.Views.Search.SearchInput;

/// <summary>
/// Interaction logic for SearchInputFormView.xaml
/// </summary>
public partial class SearchInputFormView : System.Windows.Controls.UserControl {
    public SearchInputFormView() {
        this.InitializeComponent();
    }
}
