/*
 * Code-behind with no logic of its own beyond loading its XAML-defined content.
 */
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Bolo.Items;

/// <summary>
/// Interaction logic for BoloExpandedView.xaml
/// </summary>
public partial class BoloExpandedView : UserControl
{
    public BoloExpandedView()
    {        
        InitializeComponent();
    }
}
