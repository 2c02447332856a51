/*
 * Builds the text symbols and label definitions for graphics layers: black text on a white halo
 * for a light basemap, and the reverse otherwise. Each call creates a fresh symbol from
 * GetBaseLabel, so callers can change offsets or colours without affecting other labels. Selected
 * labels differ only by a 24-unit vertical offset. GetLabelDefinition ties a symbol to an
 * attribute-based text expression and a where clause that picks selected or unselected graphics.
 */
using Esri.ArcGISRuntime.ArcGISServices;
using Esri.ArcGISRuntime.Mapping;
using Esri.ArcGISRuntime.Mapping.Labeling;
using Esri.ArcGISRuntime.Symbology;
using Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
    public static class MapGraphicsLayerLabelsExtensions
    {
        public static LabelDefinition GetLabelDefinition(this IBaseMapViewModel basemap, bool isSelected)
        {
            var symbol = isSelected ? GetLayerLabelSelected(basemap) : GetLayerLabel(basemap);

            // Selected symbols already carry 24 from GetLayerLabelSelected; this sets the
            // unselected offset to 0 explicitly.
            symbol.OffsetY = isSelected ? 24 : 0;

            // Label text comes from each graphic's LabelAttribute; the bool interpolates as True
            // or False, so isSelected true gives SelectedAttribute = True, and no deconfliction
            // keeps every label drawn.
            return new LabelDefinition(new SimpleLabelExpression("[LabelAttribute]"),
                                       symbol)
            {
                Placement = LabelingPlacement.LineCenterEnd,
                WhereClause = $"SelectedAttribute = {isSelected}",
                DeconflictionStrategy = LabelDeconflictionStrategy.None,
                FeatureInteriorOverlapStrategy = LabelOverlapStrategy.Exclude
            };
        }

        public static TextSymbol GetLayerLabel(this IBaseMapViewModel basemap)
        {
            // A null basemap, or any mode other than Light, falls through to the dark style.
            if (basemap != null && basemap.DisplayMode == MapDisplayMode.Light)
            {
                return GetLightLayerLabel();
            }

            return GetDarkLayerLabel();
        }

        public static TextSymbol GetLayerLabelSelected(this IBaseMapViewModel basemap)
        {
            if (basemap != null && basemap.DisplayMode == MapDisplayMode.Light)
            {
                return GetLightLayerLabelSelected();
            }

            return GetDarkLayerLabelSelected();
        }

        private static TextSymbol GetLightLayerLabelSelected()
        {
            var symbol = GetLightLayerLabel();
            symbol.OffsetY = 24;
            return symbol;
        }

        private static TextSymbol GetDarkLayerLabelSelected()
        {
            var symbol = GetDarkLayerLabel();
            symbol.OffsetY = 24;
            return symbol;
        }

        private static TextSymbol GetLightLayerLabel()
        {
            var symbol = GetBaseLabel();
            symbol.Color = System.Drawing.Color.Black;
            symbol.HaloColor = System.Drawing.Color.White;
            return symbol;
        }

        private static TextSymbol GetDarkLayerLabel()
        {
            var symbol = GetBaseLabel();
            symbol.Color = System.Drawing.Color.White;
            symbol.HaloColor = System.Drawing.Color.Black;
            return symbol;
        }

        /// <summary>
        /// Bold 16 text with a halo width of 3 is shared by all four styles; only colours and
        /// offset vary.
        /// </summary>
        private static TextSymbol GetBaseLabel()
        {
            return new TextSymbol
            {
                FontWeight = FontWeight.Bold,
                Size = 16,
                HaloWidth = 3
            };
        }
    }
}
