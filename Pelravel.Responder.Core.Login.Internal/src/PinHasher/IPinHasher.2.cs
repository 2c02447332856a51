/*
 * Hashes PINs and checks a PIN against a stored hash, also reporting whether a rehash is needed.
 */
namespace Pelravel.Responder.Core.Login.Internal.PinHasher;

public interface IPinHasher
{
    string Hash(string pin);

    (bool matches, bool rehashNeeded) Check(string hash, string pin);
}
