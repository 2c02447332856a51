/*
 * Code-behind for a control whose constructor only loads its XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records;

/// <summary>
/// Interaction logic for WorkspaceView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class WorkspaceView : UserControl
{
    public WorkspaceView()
    {
        // Builds the element tree declared in the markup.
        InitializeComponent();
    }
}
