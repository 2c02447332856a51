/*
 * A recording's video stream, with its camera position, address and live or DVR type.
 */
namespace Pelravel.Responder.Core.Camera.Services;

/// <summary>
/// Represents a video stream for a camera. 
/// </summary>
public interface ICameraStream
{
    string Position { get; }

    Uri Uri { get; }

    CameraStreamMediaType MediaType { get; }
}

public enum CameraStreamMediaType
{
    Live,
    DVR
}
