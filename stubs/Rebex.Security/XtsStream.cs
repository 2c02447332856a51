/*
 * Stand-in for Rebex.Security.XtsStream, a paid library that is not used here: a small working
 * replacement written from its callers and IEEE 1619. It encrypts the stream it wraps with
 * XTS-AES, using .NET's Aes, in data units of 512 bytes numbered from the start of the stream, so
 * any position can be read or written. The data keeps its length: a unit that ends in a partial
 * block uses ciphertext stealing, and a last unit shorter than one block is XORed with the
 * encrypted tweak of that unit. One unit is held in memory and written back when another unit is
 * reached, on Flush and on Dispose. Disposing the XtsStream disposes the stream it wraps.
 */
using System.Buffers.Binary;
using System.Security.Cryptography;

namespace Rebex.Security;

public class XtsStream : Stream
{
    private const int BlockSize = 16;
    private const int DataUnitSize = 512;

    private readonly Stream _inner;
    private readonly Aes _dataCipher;
    private readonly Aes _tweakCipher;
    private readonly byte[] _unit = new byte[DataUnitSize];
    private readonly byte[] _work = new byte[DataUnitSize];
    private readonly byte[] _tweaks = new byte[DataUnitSize];
    private long _unitIndex = -1;
    private int _unitLength;
    private bool _unitDirty;
    private long _position;
    private bool _disposed;

    public XtsStream(Stream stream, byte[] key, XtsSettings settings)
    {
        if ((settings.KeySize != 256 && settings.KeySize != 512) || key.Length * 8 != settings.KeySize)
        {
            throw new ArgumentException($"XTS-AES needs a key of {settings.KeySize} bits (256 or 512).", nameof(key));
        }

        _inner = stream;
        _dataCipher = CreateCipher(key[..(key.Length / 2)]);
        _tweakCipher = CreateCipher(key[(key.Length / 2)..]);
    }

    public override bool CanRead => _inner.CanRead;
    public override bool CanSeek => _inner.CanSeek;
    public override bool CanWrite => _inner.CanWrite;

    public override long Length => _unitIndex < 0
        ? _inner.Length
        : Math.Max(_inner.Length, _unitIndex * DataUnitSize + _unitLength);

    public override long Position
    {
        get => _position;
        set => _position = value >= 0 ? value : throw new ArgumentOutOfRangeException(nameof(value));
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        Position = origin switch
        {
            SeekOrigin.Begin => offset,
            SeekOrigin.Current => _position + offset,
            SeekOrigin.End => Length + offset,
            _ => throw new ArgumentOutOfRangeException(nameof(origin)),
        };
        return _position;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int total = 0;
        while (count > 0)
        {
            int unitOffset = LoadUnit(_position);
            int length = Math.Min(count, _unitLength - unitOffset);
            if (length <= 0)
            {
                break;
            }

            Array.Copy(_unit, unitOffset, buffer, offset, length);
            _position += length;
            offset += length;
            count -= length;
            total += length;
        }

        return total;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        while (count > 0)
        {
            int unitOffset = LoadUnit(_position);
            int length = Math.Min(count, DataUnitSize - unitOffset);
            if (unitOffset > _unitLength)
            {
                Array.Clear(_unit, _unitLength, unitOffset - _unitLength);
            }

            Array.Copy(buffer, offset, _unit, unitOffset, length);
            _unitLength = Math.Max(_unitLength, unitOffset + length);
            _unitDirty = true;
            _position += length;
            offset += length;
            count -= length;
        }
    }

    public override void Flush()
    {
        FlushUnit();
        _inner.Flush();
    }

    public override void SetLength(long value)
    {
        LoadUnit(value);
        _unitLength = Math.Min(_unitLength, (int)(value % DataUnitSize));
        _unitDirty = true;
        _inner.SetLength(value);
        FlushUnit();
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && !_disposed)
        {
            _disposed = true;
            FlushUnit();
            _inner.Dispose();
            _dataCipher.Dispose();
            _tweakCipher.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Makes the unit that holds the position the current one, reading and decrypting it from the
    /// inner stream, and returns the position's offset in it.
    /// </summary>
    private int LoadUnit(long position)
    {
        long index = position / DataUnitSize;
        if (index != _unitIndex)
        {
            FlushUnit();
            _unitIndex = index;
            _unitLength = 0;
            long start = index * DataUnitSize;
            if (start < _inner.Length)
            {
                _inner.Position = start;
                int read;
                while (_unitLength < DataUnitSize && (read = _inner.Read(_unit, _unitLength, DataUnitSize - _unitLength)) > 0)
                {
                    _unitLength += read;
                }

                TransformUnit(_unit.AsSpan(0, _unitLength), index, encrypt: false);
            }
        }

        return (int)(position % DataUnitSize);
    }

    private void FlushUnit()
    {
        if (!_unitDirty)
        {
            return;
        }

        byte[] cipherText = _unit[.._unitLength];
        TransformUnit(cipherText, _unitIndex, encrypt: true);
        _inner.Position = _unitIndex * DataUnitSize;
        _inner.Write(cipherText, 0, cipherText.Length);
        _unitDirty = false;
    }

    private void TransformUnit(Span<byte> data, long unitIndex, bool encrypt)
    {
        Span<byte> tweak = stackalloc byte[BlockSize];
        Span<byte> unitNumber = stackalloc byte[BlockSize];
        BinaryPrimitives.WriteInt64LittleEndian(unitNumber, unitIndex);
        _tweakCipher.EncryptEcb(unitNumber, tweak, PaddingMode.None);

        if (data.Length < BlockSize)
        {
            Span<byte> pad = stackalloc byte[BlockSize];
            _dataCipher.EncryptEcb(tweak, pad, PaddingMode.None);
            Xor(data, pad);
            return;
        }

        int tail = data.Length % BlockSize;
        int wholeBlocks = data.Length / BlockSize - (tail == 0 ? 0 : 1);
        Span<byte> tweaks = _tweaks.AsSpan(0, wholeBlocks * BlockSize);
        for (int block = 0; block < wholeBlocks; block++)
        {
            tweak.CopyTo(tweaks.Slice(block * BlockSize));
            MultiplyByAlpha(tweak);
        }

        TransformBlocks(data[..tweaks.Length], tweaks, encrypt);

        if (tail != 0)
        {
            // Ciphertext stealing: the last whole block takes the tweak after its own when
            // encrypting second, and the partial block gets the head of its first result.
            Span<byte> nextTweak = stackalloc byte[BlockSize];
            tweak.CopyTo(nextTweak);
            MultiplyByAlpha(nextTweak);
            Span<byte> last = data.Slice(tweaks.Length, BlockSize);
            Span<byte> partial = data[(tweaks.Length + BlockSize)..];
            Span<byte> head = stackalloc byte[tail];

            TransformBlocks(last, encrypt ? tweak : nextTweak, encrypt);
            last[..tail].CopyTo(head);
            partial.CopyTo(last);
            head.CopyTo(partial);
            TransformBlocks(last, encrypt ? nextTweak : tweak, encrypt);
        }
    }

    private void TransformBlocks(Span<byte> blocks, ReadOnlySpan<byte> tweaks, bool encrypt)
    {
        Span<byte> work = _work.AsSpan(0, blocks.Length);
        Xor(blocks, tweaks);
        if (encrypt)
        {
            _dataCipher.EncryptEcb(blocks, work, PaddingMode.None);
        }
        else
        {
            _dataCipher.DecryptEcb(blocks, work, PaddingMode.None);
        }

        work.CopyTo(blocks);
        Xor(blocks, tweaks);
    }

    private static void Xor(Span<byte> data, ReadOnlySpan<byte> mask)
    {
        for (int i = 0; i < data.Length; i++)
        {
            data[i] ^= mask[i];
        }
    }

    /// <summary>
    /// Multiplies the tweak by the primitive element of GF(2^128), little-endian as in IEEE 1619.
    /// </summary>
    private static void MultiplyByAlpha(Span<byte> tweak)
    {
        int carry = 0;
        for (int i = 0; i < BlockSize; i++)
        {
            int next = tweak[i] >> 7;
            tweak[i] = (byte)((tweak[i] << 1) | carry);
            carry = next;
        }

        if (carry != 0)
        {
            tweak[0] ^= 0x87;
        }
    }

    private static Aes CreateCipher(byte[] key)
    {
        Aes aes = Aes.Create();
        aes.Key = key;
        return aes;
    }
}
