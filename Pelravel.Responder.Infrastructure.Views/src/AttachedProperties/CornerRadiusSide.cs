namespace Pelravel.Responder.Infrastructure.Views.AttachedProperties;

/// <summary>
/// Describes a side of something that can have corners.
/// </summary>
public enum CornerRadiusSide
{
    /// <summary>
    /// All corners.
    /// </summary>
    All,

    /// <summary>
    /// Top corners.
    /// </summary>
    Top,

    /// <summary>
    /// Right corners.
    /// </summary>
    Right,

    /// <summary>
    /// Left corners.
    /// </summary>
    Left,

    /// <summary>
    /// Bottom corners.
    /// </summary>
    Bottom,
}
