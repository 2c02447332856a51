namespace Pelravel.Responder.Infrastructure.Comms.Logging;

/// <summary>
/// Server push operation code used in logging records for communications.
/// </summary>
public enum ServerPushType
{
    /// <summary>
    /// Push item.
    /// </summary>
    PushItem,

    /// <summary>
    /// Push items.
    /// </summary>
    PushItems,

    /// <summary>
    /// Confirmation.
    /// </summary>
    Confirmation
}
