/*
 * Holds the result of hashing an evidence file: the hex hash string and the number of bytes read.
 */
namespace Pelravel.Responder.Core.Media.Internal.Upload.Digester
{
    public class EvidenceDigest
    {
        public EvidenceDigest(string sha256Hash, long length)
        {
            Sha256Hash = sha256Hash;
            Length = length;
        }

        public string Sha256Hash { get; }

        public long Length { get; }
    }
}
