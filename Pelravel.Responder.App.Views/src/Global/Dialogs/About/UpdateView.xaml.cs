/*
 * Code-behind for the update view; the constructor only loads its XAML layout via
 * InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Dialogs.About;

/// <summary>
/// Interaction logic for UpdateView.xaml
/// </summary>
public partial class UpdateView : UserControl
{
    public UpdateView()
    {
        InitializeComponent();
    }
}
