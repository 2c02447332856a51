/*
 * Computes the SHA-256 hash and byte length of an evidence item's original representation. It does
 * this by handing a streaming callback to the evidence repository, then hex-encoding the hash.
 */
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Core.Media.Internal.Evidence.Storage.Repositories;
using System.Security.Cryptography;
using System.Text;



namespace Pelravel.Responder.Core.Media.Internal.Upload.Digester;

public class EvidenceDigester : IEvidenceDigester
{
    private readonly IEvidenceRepository _evidenceRepository;

    public EvidenceDigester(IEvidenceRepository evidenceRepository)
    {
        _evidenceRepository = evidenceRepository;
    }

    /// <summary>
    /// The repository is given the callback, and the callback's result becomes this task's result.
    /// </summary>
    public Task<EvidenceDigest> DigestAsync(string id)
    {
        return _evidenceRepository.GetAsync(
            EvidenceRepresentation.Original, id, DigestStreamAsync);
    }

    private async Task<EvidenceDigest> DigestStreamAsync(Stream stream)
    {
        var digester = SHA256.Create();
        var bufferSize = 1024 * 8;
        var buffer = new byte[bufferSize];
        var totalBytes = 0L;
        int bytesRead;

        // The last read may be short, so only bytesRead bytes are hashed and counted.
        while ((bytesRead = await stream.ReadAsync(buffer, 0, bufferSize)) != 0)
        {
            totalBytes += bytesRead;
            digester.TransformBlock(buffer, 0, bytesRead, buffer, 0);
        }

        // The loop exits only when bytesRead is 0, so this finalizes with an empty block. An empty
        // stream gives the empty-input hash and length 0.
        digester.TransformFinalBlock(buffer, 0, bytesRead);

        return new EvidenceDigest(
            ToLowerCaseHex(digester.Hash), totalBytes);
    }

    /// <summary>
    /// Byte 10 becomes "0a", so a 32-byte hash yields 64 characters.
    /// </summary>
    private static string ToLowerCaseHex(byte[] bytes)
    {
        var sb = new StringBuilder();
        foreach (var b in bytes)
            sb.AppendFormat("{0:x2}", b);
        return sb.ToString();
    }
}
