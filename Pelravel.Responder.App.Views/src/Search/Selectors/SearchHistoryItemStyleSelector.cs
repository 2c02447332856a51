/*
 * Chooses container styles for search history entries, giving incident folder view models
 * FolderStyle and every other entry DefaultStyle.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;

namespace Pelravel.Responder.App.Views.Search.Selectors;

public class SearchHistoryItemStyleSelector : StyleSelector
{
    public Style? FolderStyle { get; set; }
    public Style? DefaultStyle { get; set; }

    public override Style? SelectStyle(object? item, DependencyObject container)
    {
        // A null item falls through to DefaultStyle, and an unset style property returns null.
        return item is SearchHistoryIncidentFolderViewModel
            ? FolderStyle
            : DefaultStyle;
    }
}
