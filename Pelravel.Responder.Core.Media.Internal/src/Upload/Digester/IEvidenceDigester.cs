/*
 * Computes an EvidenceDigest for the evidence with the given id.
 */
namespace Pelravel.Responder.Core.Media.Internal.Upload.Digester;

public interface IEvidenceDigester
{
    Task<EvidenceDigest> DigestAsync(string id);
}
