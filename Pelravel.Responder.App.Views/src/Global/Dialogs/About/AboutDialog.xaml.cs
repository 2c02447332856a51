/*
 * Code-behind for the About dialog; the constructor just builds the control from its XAML markup
 * and adds no logic.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Global.Dialogs.About;

/// <summary>
/// Interaction logic for AboutDialog.xaml
/// </summary>
public partial class AboutDialog : UserControl
{
    public AboutDialog()
    {
        InitializeComponent();
    }
}
