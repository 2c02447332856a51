/*
 * Code-behind for a WPF user control whose constructor does nothing but load its XAML via
 * InitializeComponent.
 */
namespace Pelravel.Responder.Search.Views.Search.SearchResults;

/// <summary>
/// Interaction logic for SearchResultSummaryCardDetail.xaml
/// </summary>
public partial class SearchResultSummaryCardDetail : System.Windows.Controls.UserControl {
    public SearchResultSummaryCardDetail() {
        this.InitializeComponent();
    }
}
