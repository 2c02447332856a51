/*
 * Code-behind for a dialog control whose only work is loading its XAML markup.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records;

/// <summary>
/// Interaction logic for RecordAudioDialogView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class RecordAudioDialogView : UserControl
{
    public RecordAudioDialogView()
    {
        // Named elements are assigned by this call.
        InitializeComponent();
    }
}
