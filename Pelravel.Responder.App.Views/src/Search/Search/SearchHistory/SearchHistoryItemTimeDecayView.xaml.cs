/*
 * Construction loads the control's XAML layout; this code-behind holds no state or logic.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchHistory;

public partial class SearchHistoryItemTimeDecayView : UserControl
{
    public SearchHistoryItemTimeDecayView() => InitializeComponent();
}
