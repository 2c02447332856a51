/*
 * Code-behind containing no behavior beyond loading the markup that defines this control's content
 * and bindings.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.Entity;

/// <summary>
/// Interaction logic for EntitySearchResultRetrievalView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class EntitySearchResultRetrievalView : UserControl
{
    public EntitySearchResultRetrievalView()
    {
        // Runs the generated loader; without it the control has no content.
        InitializeComponent();
    }
}
