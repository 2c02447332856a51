namespace Pelravel.Responder.Infrastructure.Views.Controls.Panels;

/// <summary>
/// Describes how the images of a <see cref="ImageLayoutPanel"/> should be laid out.
/// </summary>
public enum ImageLayoutOrientation
{
    /// <summary>
    /// Should all be landscape orientation.
    /// </summary>
    Landscape,

    /// <summary>
    /// Should all be portrait orientation.
    /// </summary>
    Portrait,

    /// <summary>
    /// Any combination of landscape and portrait orientation.
    /// </summary>
    Mixed,
}
