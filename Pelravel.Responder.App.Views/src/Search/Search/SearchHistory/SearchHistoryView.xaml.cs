/*
 * Code-behind for a user control whose only work is loading its compiled XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.SearchHistory;

/// <summary>
/// Interaction logic for SearchHistoryView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class SearchHistoryView : UserControl
{
    public SearchHistoryView()
    {
        // Loads the markup; named elements stay unset until this returns.
        InitializeComponent();
    }
}
