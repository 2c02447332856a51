/*
 * Code-behind that only loads the item view's XAML markup when constructed.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchHistory;

public partial class SearchHistoryItemView : UserControl
{
    public SearchHistoryItemView() => InitializeComponent();
}
