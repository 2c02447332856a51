/*
 * Code-behind for a control defined in XAML; construction only loads that markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records;

/// <summary>
/// Interaction logic for MainView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class MainView : UserControl
{
    public MainView()
    {
        // Markup elements exist only after this call.
        InitializeComponent();
    }
}
