/*
 * Escapes and unescapes the three bytes that chunk framing relies on, so encrypted data can sit
 * between start and end delimiters without containing them.
 */
namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Chunked;

public class CtrlCharEscaper
{
    private readonly byte _start = 0b_0111_1011; // '{'
    private readonly byte _end = 0b_0111_1101; // '}'
    private readonly byte _escape = 0b_0101_1100; // '\'
    /// <summary>
    /// Escaped bytes are XORed with this mask. For example, start 0x7B is written as 0x5C 0x5B, end
    /// 0x7D as 0x5C 0x5D and escape 0x5C as 0x5C 0x7C, so no start or end byte appears inside the
    /// encoded data.
    /// </summary>
    private readonly byte _xor = 0b_0010_0000;
        
    public byte Start => _start;
    public byte End => _end;

    public byte[] Encode(byte[] input, bool addDelimiters = false)
    {
        var ms = new MemoryStream();
            
        if(addDelimiters)
            ms.WriteByte(_start);
        foreach (var b in input)
        {
            if (IsCtrl(b))
            {
                ms.WriteByte(_escape);
                ms.WriteByte((byte)(_xor ^ b));
            }
            else
            {
                ms.WriteByte(b);
            }
        }
        if(addDelimiters)
            ms.WriteByte(_end);

        return ms.ToArray();
    }

    private bool IsCtrl(byte b)
    {
        return  b == _start || b == _end || b == _escape;
    }

    public byte[] Decode(byte[] input)
    {
        // Delimiters must already be stripped, since Decode does not remove them. Any byte after
        // an escape is XORed back, and a lone escape at the very end produces no output.
        var escapeNextChar = false;
        var outputStream = new MemoryStream();
            
        foreach (var b in input)
        {
            if (escapeNextChar)
            {
                outputStream.WriteByte((byte)(b ^ _xor));
                escapeNextChar = false;
            }
            else
            {
                if (b == _escape)
                {
                    escapeNextChar = true;
                }
                else
                {
                    outputStream.WriteByte(b);
                }
            }
        }

        return outputStream.ToArray();
    }
}
