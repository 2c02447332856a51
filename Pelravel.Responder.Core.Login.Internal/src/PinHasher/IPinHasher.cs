/*
 * Contract for turning a PIN into a stored hash and checking a PIN against one.
 */
namespace Pelravel.Responder.Core.Login.Internal.PinHasher
{
    public interface IPinHasher
    {
        string Hash(string pin);
        (bool validPin, bool rehashNeeded) Check(string hash, string pin);
    }
}
