/*
 * One stored PIN value with its creation time.
 */
namespace Pelravel.Responder.Core.Login.Internal.Models.PinInfo;

public class PinEntry
{
    public DateTime DateCreated { get; set; }
    public string? EncodedValue { get; set; }
}
