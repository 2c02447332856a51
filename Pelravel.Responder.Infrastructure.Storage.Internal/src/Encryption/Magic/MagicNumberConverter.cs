/*
 * Converts magic numbers to and from four big-endian bytes, reversing the platform's byte order on
 * little-endian machines.
 */
namespace Pelravel.Responder.Infrastructure.Storage.Internal.Encryption.Magic;

public class MagicNumberConverter
{
    // the magic numbers are converted from uint which is 32-bit -> 4 bytes
    public const int ByteCount = 4;
         
    public byte[] ToBytes(MagicNumber magicNumber)
        {
            // For example, AesEncrypted 0xCACA0001 becomes CA CA 00 01 after reversal on a
            // little-endian machine.
            byte[] bytes = BitConverter.GetBytes((uint)magicNumber);

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(bytes);
            }

            return bytes;
        }

        public MagicNumber FromBytes(byte[] bytes)
        {
            if (BitConverter.IsLittleEndian)
            {
                // Reverses a copy so the caller's array is left intact. On little-endian machines
                // the input must be exactly ByteCount bytes, or the copy throws.
                byte[] newBytes =  new byte[ByteCount];
                bytes.CopyTo(newBytes, 0);
                Array.Reverse(newBytes);  
                bytes = newBytes;
            }

            uint val = BitConverter.ToUInt32(bytes, 0);
            return FromUint(val);
        }

        private MagicNumber FromUint(uint magicInt)
        {
            // Any value not declared in MagicNumber, such as a damaged header, maps to Unknown
            // instead of an undeclared enum value.
            if (!IsDefined(magicInt))
            {
                return MagicNumber.Unknown;
            }

            return (MagicNumber)magicInt;
        }

        private bool IsDefined(uint magicInt)
        {
            return Enum.IsDefined(typeof(MagicNumber), magicInt);
        }
    }
