/*
 * An immutable description of one camera stream: its position, address and media type, with
 * ToString returning the address.
 */
namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraStream : ICameraStream
{
    #region - Public Properties -

    public required string Position { get; init; }

    public required Uri Uri { get; init; }

    public required CameraStreamMediaType MediaType { get; init; }

    #endregion
    #region - Overrides -

    public override string? ToString()
    {
        return Uri?.ToString();
    }

    #endregion
}
