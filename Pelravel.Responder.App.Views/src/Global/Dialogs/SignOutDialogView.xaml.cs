/*
 * Code-behind for the sign-out dialog control; its constructor only loads the XAML layout through
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Dialogs;

/// <summary>
/// Interaction logic for SignOutDialogView.xaml
/// </summary>
public partial class SignOutDialogView : UserControl
{
    public SignOutDialogView()
    {
        InitializeComponent();
    }
}
