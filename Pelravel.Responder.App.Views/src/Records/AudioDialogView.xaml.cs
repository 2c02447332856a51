/*
 * Code-behind for a dialog control that does nothing but load its XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records;

/// <summary>
/// Interaction logic for AudioDialogView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class AudioDialogView : UserControl
{
    public AudioDialogView()
    {
        // Builds the element tree declared in the markup.
        InitializeComponent();
    }
}
