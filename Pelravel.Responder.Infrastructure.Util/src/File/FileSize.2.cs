/*
 * Wraps a byte count in an immutable value whose equality and hash code depend only on that count.
 * It offers decimal unit views, where 1 KB is 1000 bytes, and its ToString defers to
 * FileSizeUtil.ToStringWithUnit with two decimal places.
 */
namespace Pelravel.Responder.Infrastructure.Util.File
{
    public class FileSize
    {
        private readonly long _bytes;

        public FileSize()
        {
            _bytes = 0L;
        }

        private FileSize(long bytes)
        {
            _bytes = bytes;
        }

        public long Bytes => _bytes;
        /// <summary>
        /// Units are decimal powers of ten, so 1,500,000 bytes gives 1500 kilobytes and 1.5
        /// megabytes.
        /// </summary>
        public double Kilobytes => _bytes * 0.001;
        public double Megabytes => _bytes * 0.000001;
        public double Gigabytes => _bytes * 0.000000001;


        public static FileSize FromBytes(long bytes)
        {
            return new FileSize(bytes);
        }

        public static FileSize FromBytes(ulong bytes)
        {
            return new FileSize((long)bytes);
        }

        public override string ToString()
        {
            return this.ToStringWithUnit();
        }

        protected bool Equals(FileSize other)
        {
            return Bytes == other.Bytes;
        }

        public override bool Equals(object? obj)
        {
            if (obj is null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact type check means a derived FileSize never equals a base instance holding
            // the same byte count.
            if (obj.GetType() != GetType())
            {
                return false;
            }

            return Equals((FileSize)obj);
        }

        public override int GetHashCode()
        {
            return Bytes.GetHashCode();
        }
    }
}
