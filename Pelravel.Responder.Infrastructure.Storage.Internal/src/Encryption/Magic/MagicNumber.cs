/*
 * Identifies stored data formats by four-byte values; Unknown is used for any value not listed.
 */
namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Magic;

public enum MagicNumber : uint
{
    Unknown = 0,
    AesEncrypted = 0xcaca0001,
    VariableChunkedAesEncrypted = 0xcaca0002,
    XtsAesEncrypted = 0xcaca0003,
}
