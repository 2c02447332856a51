/*
 * Writes and reads a stream's magic number header as four big-endian bytes through one shared
 * converter; reading yields Unknown for unlisted values.
 */
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Magic;

public static class MagicNumberStreamExtensions
{
    private static readonly MagicNumberConverter _converter =
        new MagicNumberConverter();

    public static void WriteMagicNumber(this Stream stream, MagicNumber magicNumber)
    {
        var bytes = _converter.ToBytes(magicNumber);
        stream.Write(bytes, 0, bytes.Length);
    }

    public static MagicNumber ReadMagicNumber(this Stream stream)
    {
        // Reads exactly ByteCount bytes, the length that FromBytes requires on little-endian
        // machines.
        var bytes = stream.ReadExactly(MagicNumberConverter.ByteCount);
        return _converter.FromBytes(bytes);
    }
}
