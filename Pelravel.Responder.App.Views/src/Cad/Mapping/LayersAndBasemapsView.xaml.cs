/*
 * Loads the map's layers and basemaps panel from markup, adding no logic.
 */
namespace Pelravel.Responder.App.Views.Cad.Mapping;

/// <summary>
/// Interaction logic for LayersAndBasemapsView.xaml
/// </summary>
public partial class LayersAndBasemapsView
{
    public LayersAndBasemapsView()
    {
        InitializeComponent();
    }
}
