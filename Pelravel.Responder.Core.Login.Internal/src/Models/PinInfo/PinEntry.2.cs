/*
 * Holds one PIN record: when it was created and its encoded value.
 */
namespace Pelravel.Responder.Core.Login.Internal.Models.PinInfo;

public class PinEntry
{
    public PinEntry()
    {
    }

    public DateTime DateCreated { get; set; }

    public string EncodedValue { get; set; }
}
