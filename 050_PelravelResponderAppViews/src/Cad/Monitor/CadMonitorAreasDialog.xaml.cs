/*
 * Code-behind for the monitor areas dialog. Its constructor only loads the layout from the
 * matching XAML.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Monitor;

/// <summary>
/// Interaction logic for CadMonitorAreasDialog.xaml
/// </summary>
public partial class CadMonitorAreasDialog : UserControl
{
    public CadMonitorAreasDialog()
    {
        InitializeComponent();
    }
}
