/*
 * Each step of two zoom levels quadruples the scale: 4513 × 4 ≈ 18055, and 18055 × 4 ≈ 72200.
 */
namespace Pelravel.Responder.Core.Mapping.ViewModels.Layers;

public static class CommonMapScales {
    public const double Block = 4513; //scale at zoom level 17
    public const double Neighborhood = 18055; //scale at zoom level 15
    public const double City = 72200; //scale at zoom level 13
}
