/*
 * Code-behind whose constructor only builds the control tree declared in the paired XAML file.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.Entity;

/// <summary>
/// Interaction logic for EntityBarcodeScanView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class EntityBarcodeScanView : UserControl
{
    public EntityBarcodeScanView()
    {
        // Creates and wires the markup's elements at construction time.
        InitializeComponent();
    }
}
