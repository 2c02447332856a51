/*
 * Label settings for a layer: the scale range in which labels show, their priority, and the
 * deconfliction and overlap strategies.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public interface IMapLabelDefinition
{
    double MinScale { get; set; }

    double MaxScale { get; set; }

    double Priority { get; set; }

    MapLabelDeconflictionStrategy DeconflictionStrategy { get; set; }

    MapLabelOverlapStrategy FeatureInteriorOverlapStrategy { get; set; }
}
