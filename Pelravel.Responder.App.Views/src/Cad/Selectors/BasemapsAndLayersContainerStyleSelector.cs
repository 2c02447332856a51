/*
 * Chooses the container style in the basemap and layer tree from the bound item's type. The
 * options are the all-layers root, a single basemap, a basemap group, or Default for anything
 * else. All four styles are assigned from XAML.
 */
using System.Windows;
using System.Windows.Controls;
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers;

namespace Pelravel.Responder.App.Views.Cad.Selectors;

public class BasemapsAndLayersContainerStyleSelector : StyleSelector
{
    public Style Default { get; set; } = null!;
    public Style BasemapParentStyle { get; set; } = null!;
    public Style AllMapsStyle { get; set; } = null!;
    public Style BasemapStyle { get; set; } = null!;

    public override Style SelectStyle(object item, DependencyObject container)
    {
        // Only a layer selection whose Node is AllMapLayers gets AllMapsStyle. Other layer
        // selections fall through to Default.
        if (item is MapLayerSelectionViewModel msivm &&
            msivm.Node is AllMapLayers)
        {
            return AllMapsStyle;
        }
        
        if (item is SelectableBaseMapViewModel)
        {
            return BasemapStyle;
        }

        if (item is BasemapChoiceViewModel)
        {
            return BasemapParentStyle;
        }

        return Default;
    }
}
