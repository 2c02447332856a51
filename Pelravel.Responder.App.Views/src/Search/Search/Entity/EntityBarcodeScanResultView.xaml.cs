/*
 * Code-behind with no logic of its own: the constructor just builds the control from its XAML.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Search.Search.Entity;

/// <summary>
/// Interaction logic for EntityBarcodeScanResultView.xaml
/// </summary>
[SuppressMessage("Maintainability", "CA1515:Consider making public types internal", Justification = "Required for namespace convention")]
public partial class EntityBarcodeScanResultView : UserControl
{
    public EntityBarcodeScanResultView()
    {
        // Nothing may touch the control's named parts before this call.
        InitializeComponent();
    }
}
