/*
 * Holds the result of hashing an evidence file: the hex hash string and the number of bytes read.
 */
namespace Pelravel.Responder.Core.Media.Internal.Upload.Digester
{
    public class EvidenceDigest
    {
        public EvidenceDigest(string sha1Hash, long length)
        {
            Sha1Hash = sha1Hash;
            Length = length;
        }

        public string Sha1Hash { get; }

        public long Length { get; }
    }
}
