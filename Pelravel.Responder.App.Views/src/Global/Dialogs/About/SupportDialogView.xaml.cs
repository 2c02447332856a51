/*
 * Code-behind for the support dialog; the constructor only loads the XAML-defined layout and adds
 * no behaviour.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Dialogs.About;

/// <summary>
/// Interaction logic for SupportDialogView.xaml
/// </summary>
public partial class SupportDialogView : UserControl
{
    public SupportDialogView()
    {
        InitializeComponent();
    }
}
