/*
 * Code-behind for a control defined entirely in XAML; construction just loads that markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.Entity;

/// <summary>
/// Interaction logic for EntitySearchResultsView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class EntitySearchResultsView : UserControl
{
    public EntitySearchResultsView()
    {
        // Must stay the constructor's first step, before any added setup.
        InitializeComponent();
    }
}
