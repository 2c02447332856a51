namespace Pelravel.Responder.Infrastructure.Comms.Logging;

/// <summary>
/// Push operation code used in logging records for communications.
/// </summary>
public enum ClientPushType
{
    /// <summary>
    /// Send item.
    /// </summary>
    SendItem,

    /// <summary>
    /// Delete item.
    /// </summary>
    DeleteItem,

    /// <summary>
    /// Edit item.
    /// </summary>
    PatchItem,

    /// <summary>
    /// Create item.
    /// </summary>
    CreateItem
}
