/*
 * Code-behind for a dialog control whose constructor only loads its XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Records;

/// <summary>
/// Interaction logic for PhotoCaptureDialog.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class PhotoCaptureDialog : UserControl
{
    public PhotoCaptureDialog()
    {
        // Creates the element tree from the markup.
        InitializeComponent();
    }
}
