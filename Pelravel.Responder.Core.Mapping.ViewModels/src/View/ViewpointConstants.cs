namespace Pelravel.Responder.Core.Mapping.ViewModels.View;

/// <summary>
/// Constants used for viewpoint.
/// </summary>
public static class ViewpointConstants
{
    /// <summary>
    /// The maximum scale (1:500).
    /// </summary>
    public const double MaxScale = 500.0;

    /// <summary>
    /// Map scale used when centering on a location.
    /// </summary>
    public const double MapCentreScale = 8000.0;

    /// <summary>
    /// Map scale used when approaching a location.
    /// </summary>
    public const double MapApproachScale = 6000.0;

    /// <summary>
    /// Zoom in multiplier.
    /// </summary>
    public const double ZoomInMultiplier = 0.5;

    /// <summary>
    /// Zoom out multiplier.
    /// </summary>
    public const double ZoomOutMultiplier = 2.0;

    /// <summary>
    /// Geometry center padding.
    /// </summary>
    public const double GeometryCentrePadding = 100.0;
}
