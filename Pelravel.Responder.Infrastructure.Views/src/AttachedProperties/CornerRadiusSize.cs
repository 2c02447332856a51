namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

/// <summary>
/// Sizes for Corners.
/// </summary>
public enum CornerRadiusSize
{
    /// <summary>
    /// The smallest size for radiuses.
    /// </summary>
    Small,

    /// <summary>
    /// The middle size for radiuses.
    /// </summary>
    Medium,

    /// <summary>
    /// The largest value for radiuses.
    /// </summary>
    Large,
}
