/*
 * Hashes an evidence item's original attachment with SHA-256 while it is streamed from the
 * evidence repository, giving a lowercase hex hash and the byte count.
 */
using System.Security.Cryptography;
using System.Threading.Tasks;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;

namespace Pelravel.Responder.Core.Media.Internal.Upload.Digester
{
    public class EvidenceDigester : IEvidenceDigester
    {
        private readonly IEvidenceRepository _evidenceRepository;

        public EvidenceDigester(IEvidenceRepository evidenceRepository)
        {
            _evidenceRepository = evidenceRepository;
        }

        public Task<EvidenceDigest> DigestAsync(string id)
        {
            return _evidenceRepository.GetAsync(EvidenceRepresentation.Full, id, DigestStreamAsync);
        }

        private async Task<EvidenceDigest> DigestStreamAsync(System.IO.Stream stream)
        {
            using var sha = SHA256.Create();
            var buffer = new byte[8192];
            var totalBytes = 0L;

            int len;
            // Reads in 8 KB blocks and feeds each into the hash, counting bytes as it goes; an
            // empty file gives length zero.
            while ((len = await stream.ReadAsync(buffer, 0, buffer.Length)) != 0)
            {
                totalBytes += len;
                sha.TransformBlock(buffer, 0, len, buffer, 0);
            }

            // The loop ends with len at zero, so this finalises the hash with no extra data.
            sha.TransformFinalBlock(buffer, 0, len);
            return new EvidenceDigest(ToLowerCaseHex(sha.Hash), totalBytes);
        }

        private static string ToLowerCaseHex(byte[] bytes)
        {
            var s = new System.Text.StringBuilder();
            foreach (var b in bytes)
            {
                // Two lowercase hex digits per byte, so a 32-byte hash becomes 64 characters.
                s.AppendFormat("{0:x2}", b);
            }
            return s.ToString();
        }
    }
}
