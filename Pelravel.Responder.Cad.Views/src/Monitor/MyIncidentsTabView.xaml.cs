/*
 * Code-behind for a control with empty markup; the constructor only runs InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views.Monitor;

/// <summary>
/// Interaction logic for MyIncidentsTabView.xaml
/// </summary>
public partial class MyIncidentsTabView : UserControl
{
    public MyIncidentsTabView()
    {
        InitializeComponent();
    }
}
