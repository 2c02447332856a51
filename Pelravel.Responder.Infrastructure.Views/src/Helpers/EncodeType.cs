namespace Pelravel.Responder.Infrastructure.Views.Helpers;

/// <summary>
/// Describes an encoding method for <see cref="ImageUtilities"/>.
/// </summary>
public enum EncodeType
{
    /// <summary>
    /// An encoding that encodes an image in a jpg.
    /// </summary>
    Jpg,

    /// <summary>
    /// An encoding that encodes an image in a png.
    /// </summary>
    Png,
}
