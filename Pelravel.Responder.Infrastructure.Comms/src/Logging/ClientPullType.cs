namespace Pelravel.Responder.Infrastructure.Comms.Logging;

/// <summary>
/// Pull operation code used in logging records for communications.
/// </summary>
public enum ClientPullType
{
    /// <summary>
    /// Check liveliness.
    /// </summary>
    CheckLiveness,
            
    /// <summary>
    /// Get item.
    /// </summary>
    GetItem,

    /// <summary>
    /// Get items.
    /// </summary>
    GetItems
}
