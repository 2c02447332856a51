namespace Pelravel.Responder.Search.Views.Search.SearchInput;

/// <summary>
/// Interaction logic for SearchInputView.xaml
/// </summary>
public partial class SearchInputView : System.Windows.Controls.UserControl {
    public SearchInputView() {
        this.InitializeComponent();
    }
}
