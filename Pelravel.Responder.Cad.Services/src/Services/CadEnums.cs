/*
 * Enums for connection state, entity change kinds and download outcome; Unknown is CadStatus's
 * default.
 */
namespace Pelravel.Responder.Cad.Services.Services;

public enum CadStatus
{
    Unknown,
    Connected,
    Reconnecting,
    Disconnected
}

public enum EntityChangeType
{
    Added,
    Removed,
    Changed,
    Replaced
}

public enum DownloadResultStatus
{
    Success,
    Failed
}
