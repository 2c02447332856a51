/*
 * Code-behind whose sole job is loading the control's XAML through InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchResults;

public partial class SearchResultsView : UserControl
{
    public SearchResultsView() => InitializeComponent();
}
