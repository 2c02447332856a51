/*
 * Holds key bytes and a verification string. The JSON property names are applied by
 * System.Text.Json when the key is serialized and read back, matched to the constructor
 * parameters.
 */
using System.Text.Json.Serialization;
using Pelravel.Responder.Infrastructure.Storage.Encryption;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Key;

public class EncryptionKey : IEncryptionKey
{
    public EncryptionKey(byte[] value, string verify)
    {
        Value = value;
        Verify = verify;
    }

    [JsonPropertyName("value")]
    public byte[] Value { get; }

    [JsonPropertyName("verify")]
    public string Verify { get; }
}
