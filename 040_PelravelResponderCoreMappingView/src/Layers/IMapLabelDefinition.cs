/*
 * Label settings for a layer: the scale range in which labels show, their priority, and the Esri
 * deconfliction and overlap strategies.
 */
using Esri.ArcGISRuntime.Mapping.Labeling;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public interface IMapLabelDefinition
{
    double MinScale { get; set; }

    double MaxScale { get; set; }

    double Priority { get; set; }

    LabelDeconflictionStrategy DeconflictionStrategy { get; set; }

    LabelOverlapStrategy FeatureInteriorOverlapStrategy { get; set; }
}
