namespace Pelravel.Responder.Infrastructure.Views.Controls;

/// <summary>
/// Describes how to display an image in relation to the size of the container.
/// </summary>
public enum ImageDisplayType
{
    /// <summary>
    /// Do not display an image.
    /// </summary>
    None,

    /// <summary>
    /// Display a thumbnail. Must be little to no bigger than the container.
    /// </summary>
    Thumbnail,

    /// <summary>
    /// Display a full view. Does not care about size relation to container.
    /// </summary>
    Full,
}
