/*
 * An immutable byte count with derived decimal units, where 1 KB is 1,000 bytes, and value
 * equality on the byte count. It is created through FromBytes or the parameterless constructor for
 * zero, and ToString delegates to FileSizeUtil.ToStringWithUnit.
 */
namespace Pelravel.Responder.Infrastructure.Util.File;

public class FileSize
{
    private readonly long _bytes;

    public FileSize()
    {
        _bytes = 0;
    }

    private FileSize(long bytes)
    {
        _bytes = bytes;
    }

    public long Bytes => _bytes;

    /// <summary>
    /// The units are decimal, not binary, so 1,500 bytes gives 1.5 kilobytes and 2,500,000 bytes
    /// gives 2.5 megabytes.
    /// </summary>
    public double Kilobytes => _bytes * 0.001;

    public double Megabytes => _bytes * 1e-06;

    public double Gigabytes => _bytes * 1e-09;

    public static FileSize FromBytes(long bytes)
    {
        return new FileSize(bytes);
    }

    public static FileSize FromBytes(ulong bytes)
    {
        // The ulong overload converts with a plain cast to long, and values up to long.MaxValue
        // keep their value.
        return new FileSize((long)bytes);
    }

    public override String ToString()
    {
        return FileSizeUtil.ToStringWithUnit(this, 2);
    }

    protected bool Equals(FileSize other)
    {
        return _bytes == other._bytes;
    }

    public override bool Equals(Object? obj)
    {
        if(obj == null)
            return false;

        if(ReferenceEquals(this, obj))
            return true;
        // An exact runtime type match is required, so an instance of a derived type never equals a
        // base FileSize with the same byte count.
        if(obj.GetType() != GetType())
            return false;
        return Equals((FileSize)obj);
    }

    public override int GetHashCode()
    {
        // The hash uses the same single field as Equals, so equal sizes always hash alike.
        return _bytes.GetHashCode();
    }
}
