/*
 * Code-behind for a control defined entirely in XAML, with no extra logic.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records;

/// <summary>
/// Interaction logic for PreviewView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class PreviewView : UserControl
{
    public PreviewView()
    {
        // Loads the markup that supplies all content.
        InitializeComponent();
    }
}
