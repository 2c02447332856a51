/*
 * Picks the tree template for the basemap and layer picker. Layer selections and basemap groups
 * get hierarchical templates so their children expand, and single basemaps get a plain template.
 */
using Pelravel.Responder.App.ViewModels.Cad.Mapping.Layers;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Pelravel.Responder.App.Views.Cad.Selectors;

public class BasemapsAndLayersTemplateSelector : DataTemplateSelector
{
    public HierarchicalDataTemplate? Layers { get; set; }
    public HierarchicalDataTemplate? BasemapParent { get; set; }
    public DataTemplate? Basemap { get; set; }

    public override DataTemplate SelectTemplate(object item, DependencyObject container)
    {
        if (item is MapLayerSelectionViewModel)
        {
            return Layers!;
        }

        if (item is BasemapChoiceViewModel basemap)
        {
            return BasemapParent!;
        }

        if (item is SelectableBaseMapViewModel)
        {
            return Basemap!;
        }

        // Any other item type throws instead of falling back, so every item bound to this tree
        // must be one of the three types above.
        throw new ArgumentException("Unsupported item type for template selection", nameof(item));
    }
}
