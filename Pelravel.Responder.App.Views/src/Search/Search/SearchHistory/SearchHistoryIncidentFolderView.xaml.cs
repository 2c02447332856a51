/*
 * Code-behind whose constructor only loads the folder view's XAML markup through
 * InitializeComponent, with nothing else.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchHistory;

public partial class SearchHistoryIncidentFolderView : UserControl
{
    public SearchHistoryIncidentFolderView()
    {
        InitializeComponent();
    }
}
