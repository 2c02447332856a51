/*
 * Code-behind for the support view; the constructor loads its XAML layout and adds no logic of its
 * own.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Dialogs.About;

/// <summary>
/// Interaction logic for SupportView.xaml
/// </summary>
public partial class SupportView : UserControl
{
    public SupportView()
    {
        InitializeComponent();
    }
}
