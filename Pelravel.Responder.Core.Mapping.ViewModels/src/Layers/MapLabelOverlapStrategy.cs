/*
 * Lists how the map treats overlapping labels; Automatic is zero, the default.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

/// <summary> The strategy for how the map handles map label overlap. </summary>
public enum MapLabelOverlapStrategy
{
    Automatic = 0,

    Allow = 1,

    Avoid = 2,

    Exclude = 3,
}
