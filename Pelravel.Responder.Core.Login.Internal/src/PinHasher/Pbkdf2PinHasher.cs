/*
 * Hashes PINs with PBKDF2 (SHA-256) and a random salt per PIN, stored as "iterations.salt.hash" in
 * Base64. A check compares in constant time and asks for a rehash when the stored hash used fewer
 * iterations than the current setting.
 */
using System.Security.Cryptography;

namespace Pelravel.Responder.Core.Login.Internal.PinHasher;

public class Pbkdf2PinHasher : IPinHasher
{
    private const int Iterations = 100_000;
    private const int SaltSize = 16;
    private const int HashSize = 32;

    public string Hash(string pin)
    {
        var salt = RandomNumberGenerator.GetBytes(SaltSize);
        var hash = Rfc2898DeriveBytes.Pbkdf2(pin, salt, Iterations, HashAlgorithmName.SHA256, HashSize);
        return $"{Iterations}.{Convert.ToBase64String(salt)}.{Convert.ToBase64String(hash)}";
    }

    public (bool validPin, bool rehashNeeded) Check(string hash, string pin)
    {
        var parts = hash?.Split('.');
        if (parts is not { Length: 3 } || !int.TryParse(parts[0], out var iterations) || iterations <= 0)
        {
            return (false, false);
        }

        try
        {
            var salt = Convert.FromBase64String(parts[1]);
            var expected = Convert.FromBase64String(parts[2]);
            var actual = Rfc2898DeriveBytes.Pbkdf2(pin, salt, iterations, HashAlgorithmName.SHA256, expected.Length);
            var matches = CryptographicOperations.FixedTimeEquals(actual, expected);
            return (matches, matches && iterations < Iterations);
        }
        catch (FormatException)
        {
            return (false, false);
        }
    }
}
