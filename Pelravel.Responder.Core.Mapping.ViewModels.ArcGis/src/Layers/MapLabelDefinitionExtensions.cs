/*
 * Translates label deconfliction and overlap strategies between the ArcGIS labeling enums and the
 * app's own enums, member for member by name, in both directions. Any value without a listed case,
 * such as an integer cast to the enum, throws ArgumentOutOfRangeException carrying the offending
 * value. A member added to either enum must therefore be mapped in both methods of its pair, or
 * reads and writes through MapLabelDefinition will throw.
 */
using System;
using Esri.ArcGISRuntime.Mapping.Labeling;
using Pelravel.Responder.Core.Mapping.ViewModels.Layers;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Layers
{
    public static class MapLabelDefinitionExtensions
    {
        public static MapLabelDeconflictionStrategy ToMapLabelDeconflictionStrategy(this LabelDeconflictionStrategy labelDeconflictionStrategy)
        {
            // Five cases, each mapping to the member of the same name, so converting there and
            // back returns the starting value.
            return labelDeconflictionStrategy switch
            {
                LabelDeconflictionStrategy.Automatic => MapLabelDeconflictionStrategy.Automatic,
                LabelDeconflictionStrategy.None => MapLabelDeconflictionStrategy.None,
                LabelDeconflictionStrategy.Static => MapLabelDeconflictionStrategy.Static,
                LabelDeconflictionStrategy.Dynamic => MapLabelDeconflictionStrategy.Dynamic,
                LabelDeconflictionStrategy.DynamicNeverRemove => MapLabelDeconflictionStrategy.DynamicNeverRemove,
                _ => throw new ArgumentOutOfRangeException(nameof(labelDeconflictionStrategy), labelDeconflictionStrategy, null)
            };
        }

        /// <summary>
        /// Inverse of the method above; the MapLabelDefinition setter uses it to write the chosen
        /// strategy back to the wrapped definition.
        /// </summary>
        public static LabelDeconflictionStrategy ToLabelDeconflictionStrategy(this MapLabelDeconflictionStrategy labelDeconflictionStrategy)
        {
            return labelDeconflictionStrategy switch
            {
                MapLabelDeconflictionStrategy.Automatic => LabelDeconflictionStrategy.Automatic,
                MapLabelDeconflictionStrategy.None => LabelDeconflictionStrategy.None,
                MapLabelDeconflictionStrategy.Static => LabelDeconflictionStrategy.Static,
                MapLabelDeconflictionStrategy.Dynamic => LabelDeconflictionStrategy.Dynamic,
                MapLabelDeconflictionStrategy.DynamicNeverRemove => LabelDeconflictionStrategy.DynamicNeverRemove,
                _ => throw new ArgumentOutOfRangeException(nameof(labelDeconflictionStrategy), labelDeconflictionStrategy, null)
            };
        }

        /// <summary>
        /// Four cases; for example Exclude, which GetLabelDefinition sets on every definition it
        /// builds, maps to MapLabelOverlapStrategy.Exclude.
        /// </summary>
        public static MapLabelOverlapStrategy ToMapLabelOverlapStrategy(this LabelOverlapStrategy labelOverlapStrategy)
        {
            return labelOverlapStrategy switch
            {
                LabelOverlapStrategy.Automatic => MapLabelOverlapStrategy.Automatic,
                LabelOverlapStrategy.Allow => MapLabelOverlapStrategy.Allow,
                LabelOverlapStrategy.Avoid => MapLabelOverlapStrategy.Avoid,
                LabelOverlapStrategy.Exclude => MapLabelOverlapStrategy.Exclude,
                _ => throw new ArgumentOutOfRangeException(nameof(labelOverlapStrategy), labelOverlapStrategy, null)
            };
        }

        /// <summary>
        /// Inverse used when the app's overlap strategy is written back; it throws rather than
        /// falling back to a default for unmapped values.
        /// </summary>
        public static LabelOverlapStrategy ToLabelOverlapStrategy(this MapLabelOverlapStrategy labelOverlapStrategy)
        {
            return labelOverlapStrategy switch
            {
                MapLabelOverlapStrategy.Automatic => LabelOverlapStrategy.Automatic,
                MapLabelOverlapStrategy.Allow => LabelOverlapStrategy.Allow,
                MapLabelOverlapStrategy.Avoid => LabelOverlapStrategy.Avoid,
                MapLabelOverlapStrategy.Exclude => LabelOverlapStrategy.Exclude,
                _ => throw new ArgumentOutOfRangeException(nameof(labelOverlapStrategy), labelOverlapStrategy, null)
            };
        }
    }
}
