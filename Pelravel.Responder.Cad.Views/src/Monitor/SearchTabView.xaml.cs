/*
 * Code-behind for a control with empty markup; the constructor only runs InitializeComponent.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.Cad.Views.Monitor;

/// <summary>
/// Interaction logic for SearchTabView.xaml
/// </summary>
public partial class SearchTabView : UserControl
{
    public SearchTabView()
    {
        InitializeComponent();
    }
}
