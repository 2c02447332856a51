/*
 * Code-behind for the More Details view of the About area; constructing it only loads the XAML
 * layout, and no other behaviour is defined here.
 */
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Dialogs.About;

/// <summary>
/// Interaction logic for MoreDetailsView.xaml
/// </summary>
public partial class MoreDetailsView : UserControl
{
    public MoreDetailsView()
    {
        InitializeComponent();
    }
}
