/*
 * Code-behind for a control with empty markup; the constructor only runs InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views.Monitor;

/// <summary>
/// Interaction logic for MonitorTabView.xaml
/// </summary>
public partial class MonitorTabView : UserControl
{
    public MonitorTabView()
    {
        InitializeComponent();
    }
}
