/*
 * Loads the map routing panel from markup; the constructor does nothing else.
 */
namespace Pelravel.Responder.App.Views.Cad.Mapping;

/// <summary>
/// Interaction logic for MapRoutingView.xaml
/// </summary>
public partial class MapRoutingView
{
    public MapRoutingView()
    {
        InitializeComponent();
    }
}
