namespace Pelravel.Responder.Infrastructure.Comms.Status;

/// <summary>
/// Shared developer-tools switch: while IsConnectionValid is false, requests fail as if there were no comms.
/// </summary>
public class ConnectionValidator
{
    public bool IsConnectionValid { get; set; } = true;
}
